using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;
using ZalreZo.Data;

namespace ZenreLio.Tools
{
    /// <summary>
    /// A parsed filter string of <see cref="ModelFilterHelper"/>: comma separated class names, an asset entry may list
    /// the file categories it allows ("Asset:[Image;]"). An empty filter matches every model.
    /// </summary>
    public class ModelFilter
    {
        #region fields

        // class name -> allowed file categories of assets (None: any file)
        private readonly Dictionary<string, FileCategory.Names> mEntries = new Dictionary<string, FileCategory.Names>(StringComparer.Ordinal);

        #endregion

        #region methods

        /// <summary>
        /// Rebuilds the entries from scratch. Null or empty input leaves them empty, so every model
        /// matches. Example: "Asset:[Image], Entity" gives Asset → Image and Entity → None. Class
        /// names compare case-sensitively and categories case-insensitively. Empty names are
        /// dropped, and unknown categories are ignored. An entry with only unknown categories
        /// therefore ends as None, which accepts any file.
        /// </summary>
        public void ParseFrom(string aFilter)
        {
            mEntries.Clear();
            if (string.IsNullOrEmpty(aFilter))
            {
                return;
            }

            foreach (string lEntry in aFilter.Split(','))
            {
                int lColon = lEntry.IndexOf(':');
                string lName = (lColon < 0 ? lEntry : lEntry.Substring(0, lColon)).Trim();
                if (lName.Length == 0)
                {
                    continue;
                }

                FileCategory.Names lCategories = FileCategory.Names.None;
                if (lColon >= 0)
                {
                    foreach (string lCategory in lEntry.Substring(lColon + 1).Trim().TrimStart('[').TrimEnd(']').Split(';'))
                    {
                        FileCategory.Names lValue;
                        if (Enum.TryParse(lCategory.Trim(), true, out lValue))
                        {
                            lCategories |= lValue;
                        }
                    }
                }

                FileCategory.Names lKnown;
                // A repeated name ORs its categories. "Asset:[Image],Asset" stays Image, because
                // the bare entry adds None, not "any file".
                mEntries[lName] = mEntries.TryGetValue(lName, out lKnown) ? lKnown | lCategories : lCategories;
            }
        }

        /// <summary>
        /// True when the model's class (or a base class) is named in the filter and, for assets, the file is of an
        /// allowed category; aForbidFailedAssets also rejects assets whose import failed.
        /// </summary>
        public bool IsMatch(BaseModel aModel, bool aForbidFailedAssets)
        {
            if (aModel == null)
            {
                return false;
            }

            if (mEntries.Count == 0)
            {
                return true;
            }

            FileCategory.Names lCategories = FileCategory.Names.None;
            bool lNamed = false;
            // Walks from the runtime type up through its base types and stops at the first name
            // found, so a derived entry wins over a base entry. Only Type.Name is compared,
            // without namespace.
            for (Type lType = aModel.GetType(); lType != null && !lNamed; lType = lType.BaseType)
            {
                lNamed = mEntries.TryGetValue(lType.Name, out lCategories);
            }

            if (!lNamed)
            {
                return false;
            }

            Asset lAsset = aModel as Asset;
            if (lAsset == null)
            {
                return true;
            }

            if (aForbidFailedAssets && AssetManager.GetAssetState(lAsset) == AssetStateEx.Error)
            {
                return false;
            }

            // None allows any file. Otherwise the file's category must share a flag with the
            // allowed ones.
            return lCategories == FileCategory.Names.None || (FileCategory.GetCategory(lAsset.AssetFilename) & lCategories) != 0;
        }

        #endregion
    }
}
