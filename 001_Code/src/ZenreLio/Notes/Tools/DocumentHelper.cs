using System.Linq;
using Elravo.ModelFramework;
using HierarchicalModelHelper = Elravo.ModelFramework.Utils.HierarchicalModelHelper;
using ZenreLio.Worlds;
using Elravo.Wpf.Framework.RulesEngine;
using ZalreZo.StaticUtils;

namespace ZenreLio.Notes.Tools
{
    /// <summary>
    /// This static class provides helper methods for dealing with documents.
    /// </summary>
    public static class DocumentHelper
    {
        /// <summary>
        /// Try to find the model with outgoing settings.
        /// </summary>
        public static ModelReference<DiagramItem> FindModel(SectionSettings aSettings)
        {
            // Reverse lookup: scans the holder's dictionary for the entry whose value is this
            // settings object. The cost grows linearly with the number of entries.
            IModelWithSectionSettings lSettingsHolder = aSettings.Parent as IModelWithSectionSettings;
            if (lSettingsHolder != null)
            {
                CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> lSectionSettings = lSettingsHolder.SectionSettings;

                var lReferencePair = lSectionSettings.FirstOrDefault(p => p.Value == aSettings);

                // When nothing matches, FirstOrDefault yields the default pair, whose Value is
                // null.
                if (lReferencePair.Value != null)
                {
                    return lReferencePair.Key;
                }
            }

            // Returns an empty reference, never null, when the parent holds no section settings or
            // no entry matches.
            return new ModelReference<DiagramItem>();
        }

        /// <summary>
        /// Get document settings for a certain model.
        /// </summary>
        /// <returns>SectionSettings corresponding to this model if existant, NULL otherwise.</returns>
        public static SectionSettings GetSettingsFor(HierarchicalModel aObject)
        {
            IModelWithSectionSettings lParent = aObject.Parent as IModelWithSectionSettings;
            SectionSettings lSectionSettings;
            // The key wraps aObject as a DiagramItem, so a non-DiagramItem produces a key wrapping
            // null. A null aObject throws when Parent is read.
            if (lParent != null && lParent.SectionSettings.TryGetValue(new ModelReference<DiagramItem>(aObject as DiagramItem), out lSectionSettings))
            {
                        return lSectionSettings;
            }
            return null;
        }

        /// <summary>
        /// Get document settings for a certain model.
        /// </summary>
        /// <returns>The object's own documentation settings.</returns>
        public static Notes.OwnSectionSettings GetOwnSettingsFor(HierarchicalModel aObject)
        {
                // There is no null check. An object that does not implement
                // IModelWithOwnSectionSettings throws NullReferenceException here.
                IModelWithOwnSectionSettings lParent = aObject as IModelWithOwnSectionSettings;
                return lParent.OwnSectionSettings;
        }

        /// <summary>
        /// Returns object's ordering as specified in document settings.
        /// </summary>
        /// <returns>0 if the given object is a Document, the object's ordering value as specified in its documentation settings if existant, -1 otherwise.</returns>
        public static int GetOrderingFor(HierarchicalModel aObject)
        {
            // The returned value cannot tell cases apart. A Document gives 0, as does a child with
            // Ordering 0. A missing entry gives -1, as does a child with Ordering -1.
            if (aObject is Document)
            {
                return 0;
            }
            else
            {
                SectionSettings lSectionSettings = DocumentHelper.GetSettingsFor(aObject);
                if (lSectionSettings != null)
                {
                    return lSectionSettings.Ordering;
                }
            }
            return -1;
        }


        /// <summary>
        /// Returns whether the model has a Document among its ancestors.
        /// </summary>
        public static bool IsInDocumentContext(BusinessModel aModel)
        {
            return HierarchicalModelHelper.FindAncestor<Document>(aModel) != null;
        }
    }
}
