/*
 * Matches models against comma-separated type and file-category filter strings, and builds such
 * strings. Match parses each distinct filter string once through ModelFilter and keeps the result
 * in a static dictionary that lasts for the process. CreateFilter writes strings in the format
 * that this parsing reads.
 */
using System.Collections.Generic;
using System.Text;
using ZenreLio.Assets;
using Elravo.ModelFramework;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZalreZo.StaticUtils;
using System.Linq;

namespace ZenreLio.Tools
{
    /// <summary>
    /// static helper class for model filtering
    /// </summary>
    public static class ModelFilterHelper
    {
        #region fields (static)

        /// <summary>
        /// Entries are keyed by the exact filter text, one per distinct string, and nothing in this
        /// class removes them.
        /// </summary>
        private static readonly Dictionary<string, ModelFilter> sAssetFilters = new Dictionary<string, ModelFilter>();

        #endregion

        #region methods (static)

        public static bool Match(BaseModel aModel, string aFilter)
        {
            return Match(aModel, aFilter, false);
        }

        public static bool Match(BaseModel aModel, string aFilter, bool aForbidFailedAssets)
        {
            // A null model or a null filter never matches, while an empty filter matches every
            // model that is not null.
            if (aModel == null)
            {
                return false;
            }

            if (aFilter == null)
            {
                return false;
            }

            if (aFilter == string.Empty)
            {
                return true;
            }

            ModelFilter lModelFilter = null;
            // A miss parses the filter text and stores it, so later calls with the same string
            // reuse the parsed filter.
            if (!sAssetFilters.TryGetValue(aFilter, out lModelFilter)) //got it just once
            {
                lModelFilter = new ModelFilter();
                lModelFilter.ParseFrom(aFilter);
                sAssetFilters[aFilter] = lModelFilter;
            }

            return lModelFilter.IsMatch(aModel, aForbidFailedAssets);
        }

        public static bool Match(IEnumerable<BaseModel> aModels, string aFilter)
        {
            return Match(aModels, aFilter, false);
        }

        public static bool Match(IEnumerable<BaseModel> aModels, string aFilter, bool aForbidFailedAssets)
        {
            // All is true for an empty sequence, so an empty sequence matches any filter, even a
            // null one. A single null entry makes the result false.
            return aModels.All(mdl => Match(mdl, aFilter, aForbidFailedAssets));
        }

        public static string CreateFilter(ZalreZo.Data.FileCategory.Names aCategories)
        {
            // Because only Asset is passed, a None category gives null.
            return CreateFilter(new[] {Asset.StaticTypeInfo}, aCategories);
        }

        /// <summary>
        /// Create a filter string that can be used by ModelFilter to create a filter for TypeInfos and FileCategories.<br/>
        /// A filter string consists of comma separated entries.<br/>
        /// An entry may be:<br/>
        ///  "ClassName" for simple TypeInfos and Assets<br/> 
        ///  "Asset:[FileCategory1;FileCategory2]" for Assets with multiple categories<br/>
        /// </summary>
        public static string CreateFilter(IEnumerable<TypeInfo> aTypeInfos, FileCategory.Names aCategories)
        {
            StringBuilder lFilterStringBuilder = new StringBuilder();

            foreach (TypeInfo lTypeInfo in aTypeInfos)
            {
                // The check compares the exact .NET type, so subclasses of Asset are written as
                // plain entries without categories.
                var lIsAsset = lTypeInfo.DotNetType == typeof(Asset);
                // Asset is left out entirely when no categories are set, so asking only for Asset
                // with None gives null.
                if (!lIsAsset || aCategories != FileCategory.Names.None)
                {
                    lFilterStringBuilder.Append(lTypeInfo.DotNetType.Name);
                    if (lIsAsset)
                    {
                        lFilterStringBuilder.Append(":[");
                        foreach (var lCategoryFlags in aCategories.GetFlagSetIterator())
                        {
                            // Every flag is followed by a semicolon, including the last. Asset
                            // with two flags X and Y, followed by Entity, builds
                            // "Asset:[X;Y;],Entity,".
                            lFilterStringBuilder.Append(lCategoryFlags.ToString()).Append(";");
                        }
                        lFilterStringBuilder.Append("]");
                    }
                    lFilterStringBuilder.Append(",");
                }
            }

            // Any filter to inject?
            return lFilterStringBuilder.Length > 0 ? lFilterStringBuilder.ToString(0, lFilterStringBuilder.Length - 1) : null;
        }

        #endregion
    }
}
