/*
 * Declares a token contract with one Parse method that takes text and returns a bool.
 */
namespace Elravo.Api.Parsing
{
    public interface IBaseOperatorToken
    {
        bool Parse(string aText);
    }
}
