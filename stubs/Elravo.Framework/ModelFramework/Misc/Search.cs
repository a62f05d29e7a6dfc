// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Elravo.ModelFramework.Search
{
    public enum EvaluationCostClass
    {
        Cheap,
        Normal,
        VeryExpensive
    }

    public enum StringFilterRelation
    {
        Contains,
        NotContains,
        Equal,
        NotEquals,
        StartsWith,
        DoesNotStartsWith,
        EndsWith,
        DoesNotEndsWith,
        LengthShorter,
        LengthLonger
    }

    /// <summary>A search criterion over models; Initialize and Deinitialize bracket one search run.</summary>
    public abstract class FilterBase
    {
        protected EvaluationCostClass mCostClass = EvaluationCostClass.Normal;

        public abstract bool IsMatch(BaseModel aCandidate);

        public virtual void Initialize()
        {
        }

        public virtual void Deinitialize()
        {
        }
    }

    /// <summary>A filter comparing texts of the models with SearchText.</summary>
    public abstract class StringBasedFilter : FilterBase
    {
        public string SearchText { get; set; }
        public bool IsCaseSensitive { get; set; }
        public StringFilterRelation Relation { get; set; }

        /// <summary>Applies Relation to aValue (null = "") and SearchText; the length relations compare with SearchText as a number (else its length).
        /// aContext is the model the value belongs to.</summary>
        protected bool TestString(string aValue, object aContext = null)
        {
            string value = aValue ?? string.Empty;
            string search = SearchText ?? string.Empty;
            CompareOptions options = IsCaseSensitive ? CompareOptions.Ordinal : CompareOptions.OrdinalIgnoreCase;
            CompareInfo compare = CultureInfo.InvariantCulture.CompareInfo;
            int length;
            if (!int.TryParse(search, out length))
            {
                length = search.Length;
            }
            switch (Relation)
            {
                case StringFilterRelation.Contains: return compare.IndexOf(value, search, options) >= 0;
                case StringFilterRelation.NotContains: return compare.IndexOf(value, search, options) < 0;
                case StringFilterRelation.Equal: return compare.Compare(value, search, options) == 0;
                case StringFilterRelation.NotEquals: return compare.Compare(value, search, options) != 0;
                case StringFilterRelation.StartsWith: return compare.IsPrefix(value, search, options);
                case StringFilterRelation.DoesNotStartsWith: return !compare.IsPrefix(value, search, options);
                case StringFilterRelation.EndsWith: return compare.IsSuffix(value, search, options);
                case StringFilterRelation.DoesNotEndsWith: return !compare.IsSuffix(value, search, options);
                case StringFilterRelation.LengthShorter: return value.Length < length;
                default: return value.Length > length;
            }
        }
    }
}

namespace Elravo.ModelFramework.Search.OdtEnumerator
{
    /// <summary>The children a traversal enters below a model.</summary>
    public interface IChildrenGettter
    {
        ReadOnlyCollection<HierarchicalModel> GetChildren(HierarchicalModel aModel);
    }

    /// <summary>Walks a model tree depth-first (pre-order) through ChildrenGetter.</summary>
    public class SimpleOdtTraversalEmitter
    {
        private static readonly IChildrenGettter sChildrenOnly = new ChildrenOnly();

        /// <summary>Default: the Children of each model.</summary>
        public virtual IChildrenGettter ChildrenGetter
        {
            get { return sChildrenOnly; }
        }

        /// <summary>aRoot and every model below it.</summary>
        public IEnumerable<HierarchicalModel> Emit(HierarchicalModel aRoot)
        {
            Stack<HierarchicalModel> open = new Stack<HierarchicalModel>();
            open.Push(aRoot);
            while (open.Count > 0)
            {
                HierarchicalModel model = open.Pop();
                yield return model;
                ReadOnlyCollection<HierarchicalModel> children = ChildrenGetter.GetChildren(model);
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    open.Push(children[i]);
                }
            }
        }

        private class ChildrenOnly : IChildrenGettter
        {
            public ReadOnlyCollection<HierarchicalModel> GetChildren(HierarchicalModel aModel)
            {
                return new ReadOnlyCollection<HierarchicalModel>(new List<HierarchicalModel>(aModel.Children));
            }
        }
    }
}
