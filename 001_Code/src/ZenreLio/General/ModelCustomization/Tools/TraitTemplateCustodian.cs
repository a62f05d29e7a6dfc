/*
 * Keeps trait templates and their folders consistent while they are edited. When DisplayName or
 * TechnicalName is about to be set, the new value is normalized, rewritten through the ref
 * parameter, and rejected with an exception if a sibling already uses it. Adding a template, or a
 * folder holding templates, makes the names unique among siblings and raises OnTraitTemplateAdded.
 * Before a non-empty user folder or a referenced template is removed, the user may be asked to
 * confirm, and the answer is kept in StringPropertyCache so it can be reused. After removal, the
 * template's trait override dependencies are cleared. On activation the template is initialized
 * and then sealed. The static IgnoreUnchaining flag, like undo state, object locks and relocation,
 * turns off the removal handling.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Utils;
using ZalreZo.Manifests;
using Elravo.Wpf.Framework.Commands.Edit;
using Elravo.Wpf.Framework.Windows;
using HierarchicalModel = Elravo.ModelFramework.HierarchicalModel;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Implementation of the <see cref="ICustodian"/> interface for the <see cref="TraitTemplate"/>
    /// </summary>
    [Custodian(typeof(TraitTemplate))]
    [Custodian(typeof(TraitTemplatesTypedUserFolder))]
    [Custodian(typeof(TraitTemplatesTypedFolder))]
    public class TraitTemplateCustodian : CustodianBase, 
                                          ICustodianSettingValue, 
                                          ICustodianCreateCandidate, 
                                          ICustodianAddElement, 
                                          ICustodianRemovingElement, 
                                          ICustodianRemoveElement, 
                                          ICustodianActivateModel
    {
        #region [Constructor]

        /// <summary>
        /// Runs only in editor mode, and undo and redo states are skipped. So names are not
        /// regenerated and no prompts appear while history is replayed.
        /// </summary>
        public TraitTemplateCustodian()
        {
            WorkingModes = new List<CustodianModes> { CustodianModes.Editor };
            SkippedStates = new List<CustodianStates> { CustodianStates.Undo, CustodianStates.Redo };
        }

        #endregion


        #region Class delegates

        public delegate void TraitTemplateAddedEventHandler(TraitTemplate aTraitTemplate);

        #endregion


        #region [Events]

        /// <summary>
        /// Raised from AddElement for each TraitTemplate added to any collection, whatever the
        /// property name. It is not raised for templates reached through an added folder.
        /// </summary>
        public event TraitTemplateAddedEventHandler OnTraitTemplateAdded;

        #endregion


        #region Class member

        /// <summary>
        /// Key used to cache whether the user has confirmed the deletion of a TraitTemplate.
        /// </summary>
        public const string DeleteTemplateConfirmationResult = "DeleteTraitTemplateConfirmationResult";

        #endregion


        /// <summary>
        /// Gets or sets wether the current model should be unchained from its parent
        /// to keep existing even tough removed from its current location.
        /// </summary>
        public static bool IgnoreUnchaining { get; set; }


        #region ICustodian implementation

        /// <summary>
        /// Called before a property is assigned. It can replace the incoming value through the ref
        /// parameter, or veto the change by throwing. It always returns Ignore, and it does nothing
        /// while the custodian is activating models.
        /// </summary>
        public CustodianResult SettingValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName,
                                                        string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue,
                                                        CustodianPropertyFlag aFlags)
        {
            if (State == CustodianStates.Activate)
            {
                return CustodianResult.Ignore;
            }

            // setting the DisplayName
            var traitTemplate = aTargetObject as TraitTemplate;
            if (traitTemplate != null)
            {
                if (aPropertyName == "DisplayName")
                {
                    // A null or non-string value becomes an empty string before it is validated.
                    string newValue = (aNewValue as string) ?? string.Empty;

                    // make valid name
                    newValue = CustodianHelpers.EnsureValidModelName(newValue, traitTemplate, true);

                    // ReSharper disable AssignNullToNotNullAttribute
                    aNewValue = (TValueType) (object) newValue;
                    // ReSharper restore AssignNullToNotNullAttribute

                    // CreateNewCandidate
                    if (traitTemplate.DisplayNameEditState == CDiagramItem.DisplayNameEditStates.New)
                    {
                        // Only while the display name is first being entered (edit state New) is
                        // the technical name derived from it. It is made unique among siblings
                        // with the same "_" and empty-string arguments used in
                        // GenerateUniqueNames. If the derived identifier is empty, the current
                        // technical name stays as it is.
                        string tempTechName = CustodianHelpers.MakeValidTechnicalIdentifier(newValue);
                        if (!string.IsNullOrEmpty(tempTechName))
                        {
                           traitTemplate.TechnicalName = CustodianHelpers.GenerateUniqueName(tempTechName,
                                                                                             traitTemplate,
                                                                                             TraitManager.Instance.GetSiblingsCollection(traitTemplate),
                                                                                             aModel => aModel.TechnicalName,
                                                                                             true,
                                                                                             "_",
                                                                                             string.Empty);
                        }
                    }
                    // Setting the state to Done means later renames keep the technical name they
                    // already have.
                    traitTemplate.DisplayNameEditState = CDiagramItem.DisplayNameEditStates.Done;

                    // unique check
                    TraitTemplate lockedModel = TraitManager.Instance.CurrentlyLockedModel as TraitTemplate;
                    // The template itself and the currently locked model, if that is a
                    // TraitTemplate, are left out of the comparison. This way the name does not
                    // clash with the object being edited.
                    List<TraitTemplate> ignoreFilter = lockedModel != null
                                                     ? new List<TraitTemplate> {traitTemplate, lockedModel}
                                                     : new List<TraitTemplate> {traitTemplate};
                    if (!CustodianHelpers.IsUniqueName(ignoreFilter,
                                                       newValue,
                                                       TraitManager.Instance.GetSiblingsCollection(traitTemplate),
                                                       aModel => aModel.DisplayName))
                    {
                        // The exception aborts the assignment, so a duplicate display name never
                        // reaches the model.
                        throw new CustodianHelpers.NameNotUniqueException(newValue, traitTemplate);
                    }
                }
                else if (aPropertyName == "TechnicalName")
                {
                    // Same steps as the DisplayName branch, but it uses the technical identifier
                    // rules and its own exception type. The display-name edit state is not changed
                    // here.
                    string newValue = (aNewValue as string) ?? string.Empty;

                    // make valid name
                    newValue = CustodianHelpers.EnsureValidTechnicalIdentifier(newValue, true, traitTemplate);

                    // ReSharper disable AssignNullToNotNullAttribute
                    aNewValue = (TValueType)(object)newValue;
                    // ReSharper restore AssignNullToNotNullAttribute

                    // unique check
                    var lockedModel = TraitManager.Instance.CurrentlyLockedModel as TraitTemplate;
                    var ignoreFilter = lockedModel != null
                                                     ? new List<TraitTemplate> { traitTemplate, lockedModel }
                                                     : new List<TraitTemplate> { traitTemplate };
                    if (!CustodianHelpers.IsUniqueName(ignoreFilter,
                                                       newValue,
                                                       TraitManager.Instance.GetSiblingsCollection(traitTemplate),
                                                       aModel => aModel.TechnicalName))
                    {
                        throw new TechnicalNameNotUniqueException(newValue, traitTemplate);
                    }
                }
            }

            return CustodianResult.Ignore;
        }


        /// <summary>
        /// Gives a newly created template a default technical name before it is placed anywhere.
        /// Other target types are ignored.
        /// </summary>
        public void CreateCandidate(object aTargetObject, IModelBase aParent)
        {
            var traitTemplate = aTargetObject as TraitTemplate;
            if (traitTemplate != null)
            {
                // generate candidate name for the new obj
                traitTemplate.TechnicalName = EditHelper.Instance.GetDefaultTechnicalName(traitTemplate);
            }
        }



        /// <summary>
        /// Runs after an element is added, except while the custodian is activating models.
        /// </summary>
        public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, 
                                             int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (State == CustodianStates.Activate)
            {
                return;
            }

            // watch for manually added TemplateTypedLinks
            var traitTemplate = aValue as TraitTemplate;
            if (traitTemplate != null)
            {
                // Names are made unique only for templates added to Children. Templates added
                // under other properties keep their names but still raise the event.
                if (aPropertyName == "Children")
                {
                    GenerateUniqueNames(traitTemplate);
                }

                if (OnTraitTemplateAdded != null)
                {
                    OnTraitTemplateAdded(traitTemplate);
                }
            }

            // New Traits added but possibly pregenerated
            var traitTemplateFolder = aValue as ITraitTemplatesTypedFolder;
            // For an added folder, the whole subtree is walked, and each TraitTemplate found gets
            // unique names among its own siblings. The worker returns false for every visited
            // model.
            if (traitTemplateFolder != null)
            {
                BaseModel model = (BaseModel) traitTemplateFolder;

                SystemModelFinder.ModelWorker newLinksWorker = (aCurrentModel, aChildPropertyName, aPayload) =>
                                   {
                                       var template = aCurrentModel as TraitTemplate;
                                       if (template != null)
                                       {
                                           GenerateUniqueNames(template);
                                       }

                                       return false;
                                   };

                SystemModelFinder.StandardTraverseOdtChildrens(model, newLinksWorker, null, null, null);
            }
        }


        /// <summary>
        /// Called before an element leaves a folder's Children. Returning Stop cancels the removal,
        /// and Ignore lets it go on.
        /// </summary>
        public CustodianResult RemovingElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, 
                                                             int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (aTargetObject is TraitTemplatesTypedFolder || aTargetObject is TraitTemplatesTypedUserFolder)
            {
                if (aPropertyName == "Children")
                {
                    // Nothing is checked or asked during undo, while an object lock is held,
                    // during relocation, or while IgnoreUnchaining is set. In those cases the
                    // removal always goes ahead.
                    if (Custodians.Instance.CustodianState != CustodianStates.Undo 
                        && TraitManager.Instance.CurrentObjectLock == null 
                        && RelocateOrder.IsRelocating == false
                        && IgnoreUnchaining == false)
                    {
                        var businessModel = (BusinessModel) aTargetObject;
                        // isUndoRedoImport is true when ModelRepository does not report the
                        // folder's parent as being in a destroyed hierarchy. The prompts below are
                        // only considered when it is true.
                        bool isUndoRedoImport = !ModelRepository.Instance.IsInDestroyedHierarchy(businessModel.Parent);

                        // Handling deletion of User Folders
                        var userFolder = aValue as TraitTemplatesTypedUserFolder;
                        if (userFolder != null)
                        {
                            // Only a user folder that still has children can trigger a prompt, and
                            // only when the global mode is Editor. An empty folder is removed
                            // without asking.
                            if (isUndoRedoImport && userFolder.Children.Count > 0)
                            {
                                if (Custodians.Instance.GlobalMode == CustodianModes.Editor)
                                {
                                    // ask the user for confirmation
                                    if (StringPropertyCache[DeleteTemplateConfirmationResult] == null)
                                    {
                                        var result = MessageBoxEx.Show(ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteTraitTemplateFolder.Confirm.Description"),
                                                                       null,
                                                                       System.Windows.MessageBoxButton.YesNo,
                                                                       System.Windows.MessageBoxImage.Question,
                                                                       System.Windows.MessageBoxResult.Yes,
                                                                       System.Windows.MessageBoxResult.No);

                                        // The answer is stored as bool.TrueString or
                                        // bool.FalseString. While this cache entry is set, later
                                        // removals reuse it instead of asking again.
                                        StringPropertyCache[DeleteTemplateConfirmationResult] = (result == System.Windows.MessageBoxResult.Yes) ? bool.TrueString : bool.FalseString;
                                    }

                                    // Any cached value other than TrueString vetoes the removal.
                                    // The folder is marked through InvokeIgnoreUnchaining before
                                    // Stop is returned.
                                    if (StringPropertyCache[DeleteTemplateConfirmationResult] != bool.TrueString)
                                    {
                                        userFolder.InvokeIgnoreUnchaining();
                                        return CustodianResult.Stop;
                                    }
                                }
                            }
                        }

                        // Handling deletion of Traits
                        var trait = aValue as TraitTemplate;
                        if (trait != null)
                        {
                            if (isUndoRedoImport)
                            {
                                // Handling deletion of Traits that are used in FeatureBlueprints
                                var isUsedAsTrait = (ReferencingCacheManager.GetReferencingModelGuids(trait, CommonConsts.ReferencingContexts.ModelCustomization).FirstOrDefault() != 0UL);
                                if (isUsedAsTrait)
                                {
                                    if (Custodians.Instance.GlobalMode == CustodianModes.Editor)
                                    {
                                        // ask the user for confirmation
                                        if (StringPropertyCache[DeleteTemplateConfirmationResult] == null)
                                        {

                                            // Uses the same cached answer as the folder prompt.
                                            // One reply can therefore decide both folder and
                                            // template removals while the entry is set.
                                            var result = MessageBoxEx.Show(ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteTraitTemplate.Confirm.Description"),
                                                                           null,
                                                                           System.Windows.MessageBoxButton.YesNo,
                                                                           System.Windows.MessageBoxImage.Question,
                                                                           System.Windows.MessageBoxResult.Yes,
                                                                           System.Windows.MessageBoxResult.No);

                                            StringPropertyCache[DeleteTemplateConfirmationResult] = (result == System.Windows.MessageBoxResult.Yes) ? bool.TrueString : bool.FalseString;
                                        }

                                        if (StringPropertyCache[DeleteTemplateConfirmationResult] != bool.TrueString)
                                        {
                                            trait.InvokeIgnoreUnchaining();
                                            // On refusal the template is marked through
                                            // InvokeIgnoreUnchaining and the removal is cancelled.
                                            return CustodianResult.Stop;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return CustodianResult.Ignore;
        }


        /// <summary>
        /// Runs after removal, under the same guard conditions as RemovingElement, and skipped
        /// while activating. Only removed TraitTemplate children have their trait override
        /// dependencies cleared through TraitManager.
        /// </summary>
        public void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, 
                                                int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (State == CustodianStates.Activate)
            {
                return;
            }

            if (aTargetObject is TraitTemplatesTypedFolder || aTargetObject is TraitTemplatesTypedUserFolder)
            {
                if (aPropertyName == "Children")
                {
                    var trait = aValue as TraitTemplate;
                    if (trait != null)
                    {
                        if (Custodians.Instance.CustodianState != CustodianStates.Undo 
                            && TraitManager.Instance.CurrentObjectLock == null 
                            && RelocateOrder.IsRelocating == false
                            && IgnoreUnchaining == false)
                        {
                            TraitManager.Instance.RemoveTraitOverrideDependencies(trait);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Method will be called just after <see cref="CustodianBase.State"/> has been set to <aref cref="CustodianStates.Activate"/>,
        /// i.e. after the hierarchy has been rebuilt.
        /// </summary>
        /// <param name="aTargetObject">The model that is about to be activated.</param>
        public void ActivateModel(object aTargetObject)
        {
            // Despite the variable name, only TraitTemplate targets are handled. Initialization
            // comes before sealing of the template's properties.
            var templateFolder = aTargetObject as TraitTemplate;
            if (templateFolder != null)
            {
                TraitManager.Instance.InitTraitTemplate(templateFolder);
                TraitManager.Instance.SealTraitTemplateProperties(templateFolder);
            }
        }

        #endregion


        #region [Helpers]

        /// <summary>
        /// Generate unique template names.
        /// </summary>
        /// <param name="aTraitTemplate"></param>
        private static void GenerateUniqueNames(TraitTemplate aTraitTemplate)
        {
            // The display name is normalized and made unique among siblings first. Then the
            // technical name goes through the same steps, with the "_" and empty-string options.
            // Each is written back onto the template.
            string displayName = CustodianHelpers.EnsureValidModelName(aTraitTemplate.DisplayName, aTraitTemplate, true);
            aTraitTemplate.DisplayName = CustodianHelpers.GenerateUniqueName(displayName,
                                                                             aTraitTemplate,
                                                                             TraitManager.Instance.GetSiblingsCollection(aTraitTemplate),
                                                                             aModel => aModel.DisplayName,
                                                                             true);

            string technicalName = CustodianHelpers.EnsureValidTechnicalIdentifier(aTraitTemplate.TechnicalName, true, aTraitTemplate);
            aTraitTemplate.TechnicalName = CustodianHelpers.GenerateUniqueName(technicalName,
                                                                               aTraitTemplate,
                                                                               TraitManager.Instance.GetSiblingsCollection(aTraitTemplate),
                                                                               aModel => aModel.TechnicalName,
                                                                               true,
                                                                               "_",
                                                                               string.Empty);
        }

        #endregion
    }
}
