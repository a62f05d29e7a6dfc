/*
 * Declares a reserved-word token contract with one Parse method that takes text and returns a
 * bool.
 */
namespace Elravo.Api.Parsing
{
    public interface IBaseReservedWordToken
    {
        bool Parse(string aText);
    }
}
