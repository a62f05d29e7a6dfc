using Elravo.ModelFramework.Search;

namespace ZenreLio.General.Filters
{
    /// <summary>
    /// Filter, which matches no model.
    /// Currently used to return no search result.
    /// </summary>
    public class DummyFilter : FilterBase
    {
        /// <summary>
        /// Always false, so any search that uses this filter returns nothing.
        /// </summary>
        public override bool IsMatch(ModelFramework.BaseModel aCandidate)
        {
            return false;
        }
    }
}
