/*
 * Custodians that react to edits of model templates, template folders and trait values.
 * ModelTemplateCustodian normalizes DisplayName and TechnicalName when they are set and rejects
 * names already used by other templates. When templates, or folders holding templates, are added,
 * it makes their names unique. Before a referenced template or a non-empty user folder is removed
 * it asks for confirmation and can veto the removal, and after a template is removed it drops the
 * template's dependencies. The static IgnoreUnchaining flag and the cached confirmation answer are
 * shared between the removal hooks. TraitCustodian groups validator types added to a TraitValue by
 * the property each validator checks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Windows;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using Elravo.Tools.StaticUtils;
using System.Windows;
using static Elravo.ModelFramework.CDiagramItem;


namespace ZenreLio.General.ModelCustomization.Tools
{
    [Custodian( typeof(ModelTemplate) )]
    [Custodian( typeof( ModelTemplatesTypedFolder ) )]
    [Custodian( typeof( ModelTemplatesTypedUserFolder ) )]
    public class ModelTemplateCustodian : CustodianBase, ICustodianSettingValue, ICustodianResolveSensitiveModelReferences, ICustodianAddElement, ICustodianRemovingElement, ICustodianRemoveElement, ICustodianCreateCandidate
    {
        /// <summary>
        /// Key in the base StringPropertyCache that stores the delete confirmation answer as "True"
        /// or "False". While the entry is set, later removals reuse the answer instead of asking
        /// again.
        /// </summary>
        public const string DeleteTemplateConfirmationResult = "DeleteTemplateConfirmationResult";


        public ModelTemplateCustodian()
        {
            // Custom is the only working mode listed, and Unlocked and
            // InvokingCustodianSetRawValues are listed as skipped states; TraitCustodian uses the
            // same setup.
            WorkingModes = new List<CustodianModes>( new CustodianModes[] { CustodianModes.Custom } );
            SkippedStates = new List<CustodianStates>() { CustodianStates.Unlocked, CustodianStates.InvokingCustodianSetRawValues };
        }


        /// <summary>
        /// Static, so one value is shared by all instances. While it is true, RemovingElement
        /// neither prompts nor vetoes, and RemoveElement keeps the template's dependencies.
        /// </summary>
        public static bool IgnoreUnchaining
        {
            get;
            set;
        }


        /// <summary>
        /// Handles writes to DisplayName and TechnicalName of a ModelTemplate and passes every
        /// other write through with Continue. The normalized name is written back through the ref
        /// parameter, so the model stores that value rather than the raw input. A name that is not
        /// unique raises an exception, and the change fails with it.
        /// </summary>
        public CustodianResult SettingValue<TValueType>(
            INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName,
            TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags )
        {
            if( State == CustodianStates.Locked )
            {
                return CustodianResult.Continue;
            }
            ModelTemplate lTemplate = aTargetObject as ModelTemplate;
            if( lTemplate != null )
            {
                if( aPropertyName == "DisplayName" )
                {
                    // A null or non-string value is treated as an empty string before the name is
                    // normalized.
                    string lNewValue = ( aNewValue as string ) ?? string.Empty;
                    lNewValue = CustodianHelpers.EnsureValidModelName( lNewValue, lTemplate, true );
                    // The cast goes through object so that the generic ref parameter can carry the
                    // normalized string back.
                    aNewValue = (TValueType) (object) lNewValue;
                    // Only when the display name edit is marked as coming from the app is the
                    // technical name derived from the new display name. It is then made unique by
                    // technical name among all templates, with "_" passed as the last argument.
                    if( lTemplate.DisplayNameEditState == DisplayNameEditStates.ChangedFromApp)
                    {
                        string lProposedName = CustodianHelpers.MakeValidTechnicalIdentifier( lNewValue );
                        // If no valid identifier can be derived, the technical name is left
                        // unchanged.
                        if( !string.IsNullOrEmpty( lProposedName ) )
                        {
                            lTemplate.TechnicalName = CustodianHelpers.GenerateUniqueName( lProposedName, lTemplate, ModelRepository.Instance.GetModels<ModelTemplate>(), delegate(ModelTemplate m) 
                            {
                                return m.TechnicalName;
                            }, true, 
                            "_" );
                        }
                    }
                    // The edit state is reset after every DisplayName write. A later write
                    // therefore derives a new technical name only if the state has been set to
                    // ChangedFromApp again.
                    lTemplate.DisplayNameEditState = DisplayNameEditStates.Unlocked;
                    ModelTemplate lOtherTemplate = TraitManager.Instance.CurrentlyLockedModel as ModelTemplate;
                    // The template itself, and the model currently locked by TraitManager if that
                    // model is a template, are excluded from the comparison, so their own names
                    // never count as a clash.
                    List<ModelTemplate> lExcludedTemplates = lOtherTemplate == null ? new List<ModelTemplate>() { lTemplate } : new List<ModelTemplate>() { lTemplate, lOtherTemplate };
                    if( !CustodianHelpers.IsUniqueName( lExcludedTemplates, lNewValue, ModelRepository.Instance.GetModels<ModelTemplate>(), delegate(ModelTemplate m) 
                    {
                        return m.DisplayName;
                    } ) )
                    {
                        throw new CustodianHelpers.NameNotUniqueException( lNewValue, lTemplate );
                    }
                }
                else if( aPropertyName == "TechnicalName" )
                {
                    string lNewValue = ( aNewValue as string ) ?? string.Empty;
                    // Mirrors the DisplayName branch. The identifier is normalized and checked
                    // against the technical names of all templates, but no other name is derived
                    // from it.
                    lNewValue = CustodianHelpers.EnsureValidTechnicalIdentifier( lNewValue, true, lTemplate);
                    aNewValue = (TValueType) (object) lNewValue;
                    ModelTemplate lOtherTemplate = TraitManager.Instance.CurrentlyLockedModel as ModelTemplate;
                    List<ModelTemplate> lExcludedTemplates = lOtherTemplate == null ? new List<ModelTemplate>() { lTemplate } : new List<ModelTemplate>() { lTemplate, lOtherTemplate };
                    if (!CustodianHelpers.IsUniqueName(lExcludedTemplates, lNewValue, ModelRepository.Instance.GetModels<ModelTemplate>(), delegate(ModelTemplate m)
                    {
                        return m.TechnicalName;
                    }))
                    {
                        throw new TechnicalNameNotUniqueException(lNewValue, lTemplate);
                    }
                }
            }
            return CustodianResult.Continue;
        }

        /// <summary>
        /// Sets the type inside DoInCustodianMode. A null type fails the verification, and the
        /// template is left unchanged.
        /// </summary>
        private static void SetModelType( ModelTemplate aModelTemplate, TypeInfo aModelType )
        {
            if( !DebugUtils.Verify( aModelType != null ) )
            {
                return;
            }
            aModelTemplate.DoInCustodianMode(delegate(ModelTemplate mdl) 
            {
                mdl.ModelType = aModelType;
            } );
        }

        /// <summary>
        /// Takes the type from the parent folder. A template whose parent is not a typed templates
        /// folder keeps its current type.
        /// </summary>
        private static void SetModelType( ModelTemplate aModelTemplate )
        {
            IModelTemplatesTypedFolder lFolder = aModelTemplate.Parent as IModelTemplatesTypedFolder;
            if( lFolder != null)
            {
                SetModelType( aModelTemplate, TraitManager.GetModelType( lFolder ) );
            }
        }

        /// <summary>
        /// After the references of a BusinessModel are resolved, every template found in its
        /// traversal gets its type reset from its parent folder.
        /// </summary>
        public void ResolveSensitiveModelReferences( object aTargetObject )
        {
            BusinessModel lModel = aTargetObject as BusinessModel;
            if( lModel != null )
            {
                lModel.StandardTraverseOdtChildrens( delegate(BaseModel currentModel, string propertyName, object payload) 
                {
                    ModelTemplate lTemplate = currentModel as ModelTemplate;
                    if( lTemplate != null )
                    {
                        SetModelType( lTemplate );
                    }
                    return false;
                } );
            }
        }

        /// <summary>
        /// Applies only to a template added under "Children", or to a folder whose nested templates
        /// are all renamed; a template added through any other property keeps its names.
        /// </summary>
        public void AddElement<TElementType>( 
            object aTargetObject, string aPropertyName, string aParentPropertyName, 
            IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags )
        {
            if( State == CustodianStates.Locked )
            {
                return;
            }
            ModelTemplate lTemplate = aValue as ModelTemplate;
            if( lTemplate != null && aPropertyName == "Children" )
            {
                GenerateUniqueNames( lTemplate );
            }

            IModelTemplatesTypedFolder lFolder = aValue as IModelTemplatesTypedFolder;
            if( lFolder != null )
            {
                ( (BaseModel) lFolder ).StandardTraverseOdtChildrens( delegate(BaseModel currentModel, string propertyName, object payload) 
                {
                    ModelTemplate lTemplateItem = currentModel as ModelTemplate;
                    if( lTemplateItem != null )
                    {
                        GenerateUniqueNames( lTemplateItem );
                    }
                    return false;
                } );
            }
        }

        /// <summary>
        /// Returning Terminate vetoes the removal of a child from a templates folder, and Continue
        /// lets it go ahead. Both dialogs write to the same cached answer, so one answer covers
        /// every removal that follows while the entry stays set.
        /// </summary>
        public CustodianResult RemovingElement<TElementType>( 
            object aTargetObject, string aPropertyName, string aParentPropertyName, 
            IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags )
        {
            if(aTargetObject is ModelTemplatesTypedFolder || aTargetObject is ModelTemplatesTypedUserFolder)
            {
                if (aPropertyName == "Children")
                {
                    // There is no prompt while the custodians are unlocked, while TraitManager
                    // holds an object lock, during a relocation, or while IgnoreUnchaining is set,
                    // so moves and internal edits pass without a question.
                    if (Custodians.Instance.CustodianState != CustodianStates.Unlocked && TraitManager.Instance.CurrentObjectLock == null 
                                && !Elravo.Wpf.Framework.Commands.Edit.RelocateOrder.IsRelocating && !IgnoreUnchaining)
                    {
                        BusinessModel lTemplatesFolder = (BusinessModel) aTargetObject;
                        // True when the folder's parent is not inside a hierarchy being destroyed.
                        // A removal caused by deleting a whole parent hierarchy therefore never
                        // prompts.
                        bool lIsVolatile = !ModelRepository.Instance.IsInDestroyedHierarchy((IModelBase) lTemplatesFolder.Parent);
                        ModelTemplatesTypedUserFolder lModelTemplatesTypedUserFolder = aValue as ModelTemplatesTypedUserFolder;
                        if (lModelTemplatesTypedUserFolder != null)
                        {
                            // Asks only for a user folder that still has children, and only when
                            // no global custodian mode is active.
                            if (lIsVolatile && lModelTemplatesTypedUserFolder.Children.Count > 0 && Custodians.Instance.GlobalMode == CustodianModes.Undefined)
                            {
                                if (base.StringPropertyCache[DeleteTemplateConfirmationResult] == null)
                                {
                                    MessageBoxResult lResult = MessageBoxEx.Show(ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteModelTemplateFolder.Confirm.Description"), null, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxResult.No);
                                    // The answer is cached. For example, two user folders removed
                                    // in one pass raise a single dialog; if the answer was No, the
                                    // second removal is vetoed without a new dialog.
                                    base.StringPropertyCache[DeleteTemplateConfirmationResult] = (lResult == MessageBoxResult.Yes) ? "True" : "False";
                                }
                                if (base.StringPropertyCache[DeleteTemplateConfirmationResult] != "True")
                                {
                                    // Any answer other than Yes marks the folder through
                                    // InvokeIgnoreUnchaining and stops the removal.
                                    Elravo.ModelFramework.Utils.HierarchicalModelHelper.InvokeIgnoreUnchaining(lModelTemplatesTypedUserFolder);
                                    return CustodianResult.Terminate;
                                }
                            }
                        }
                        ModelTemplate lModelTemplate = aValue as ModelTemplate;
                        if (lModelTemplate != null)
                        {
                            if (lIsVolatile)
                            {
                                // FirstOrDefault yields 0 for an empty sequence, so a template
                                // with no referencing model in the ModelCustomization context
                                // counts as unreferenced.
                                bool lHasReferences = ReferencingCacheManager.GetReferencingModelGuids(lModelTemplate, CommonConsts.ReferencingContexts.ModelCustomization).FirstOrDefault<ulong>() != 0UL;
                                if (lHasReferences && Custodians.Instance.GlobalMode == CustodianModes.Undefined)
                                {
                                    if (base.StringPropertyCache[DeleteTemplateConfirmationResult] == null)
                                    {
                                        MessageBoxResult lResult = MessageBoxEx.Show(ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteModelTemplate.Confirm.Description"), null, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, MessageBoxResult.No);
                                        base.StringPropertyCache[DeleteTemplateConfirmationResult] = (lResult == MessageBoxResult.Yes) ? "True" : "False";
                                    }
                                    if (base.StringPropertyCache[DeleteTemplateConfirmationResult] != "True")
                                    {
                                        Elravo.ModelFramework.Utils.HierarchicalModelHelper.InvokeIgnoreUnchaining(lModelTemplate);
                                        return CustodianResult.Terminate;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return CustodianResult.Continue;
        }

        /// <summary>
        /// Runs after a template has left a templates folder's Children and, under the same
        /// conditions as RemovingElement, removes the template's dependencies through TraitManager.
        /// A removed folder does not pass its nested templates through this branch.
        /// </summary>
        public void RemoveElement<TElementType>( 
            object aTargetObject, string aPropertyName, string aParentPropertyName, 
            IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags )
        {
            if( State == CustodianStates.Locked )
            {
                return;
            }
            if(aTargetObject is ModelTemplatesTypedFolder || aTargetObject is ModelTemplatesTypedUserFolder)
            {
                if (aPropertyName == "Children")
                {
                    ModelTemplate lModelTemplate = aValue as ModelTemplate;
                    if (lModelTemplate != null)
                    {
                        if (Custodians.Instance.CustodianState != CustodianStates.Unlocked && TraitManager.Instance.CurrentObjectLock == null 
                                && !Elravo.Wpf.Framework.Commands.Edit.RelocateOrder.IsRelocating && !IgnoreUnchaining)
                        {
                            TraitManager.Instance.RemoveModelTemplateDependencies(lModelTemplate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new template starts with the technical name "ModelTemplate" and the type of its parent
        /// typed folder. AddElement makes the name unique once the template is added under
        /// Children.
        /// </summary>
        public void CreateCandidate( object aTargetObject, IModelBase aParent )
        {
            ModelTemplate lTemplate = aTargetObject as ModelTemplate;
            if( lTemplate != null )
            {
                lTemplate.TechnicalName = "ModelTemplate";
                IModelTemplatesTypedFolder lFolder = aParent as IModelTemplatesTypedFolder;
                if( lFolder != null )
                {
                    SetModelType( lTemplate, TraitManager.GetModelType( lFolder ) );
                }
            }
        }

        /// <summary>
        /// Normalizes and then makes unique both names against all templates. Only the technical
        /// name call passes "_".
        /// </summary>
        private static void GenerateUniqueNames( ModelTemplate aModelTemplate )
        {
            string lNormalizedDisplayName = CustodianHelpers.EnsureValidModelName( aModelTemplate.DisplayName, aModelTemplate, true );
            aModelTemplate.DisplayName = CustodianHelpers.GenerateUniqueName( lNormalizedDisplayName, aModelTemplate, ModelRepository.Instance.GetModels<ModelTemplate>(), delegate(ModelTemplate m) 
            {
                return m.DisplayName;
            }, true );
            string lNormalizedTechnicalName = CustodianHelpers.EnsureValidTechnicalIdentifier( aModelTemplate.TechnicalName, true, aModelTemplate);
            aModelTemplate.TechnicalName = CustodianHelpers.GenerateUniqueName( lNormalizedTechnicalName, aModelTemplate, ModelRepository.Instance.GetModels<ModelTemplate>(), delegate(ModelTemplate m) 
            {
                return m.TechnicalName;
            }, true, 
                "_" );
        }
    }

    /// <summary>
    /// Custodian for TraitValue that reacts only to additions to ValidatorTypes.
    /// </summary>
    [Custodian( typeof( TraitValue ) )]
    public class TraitCustodian : CustodianBase, ICustodianAddElement
    {
        public TraitCustodian()
        {
            WorkingModes = new List<CustodianModes>( new CustodianModes[] { CustodianModes.Custom } );
            SkippedStates = new List<CustodianStates>() { CustodianStates.Unlocked, CustodianStates.InvokingCustodianSetRawValues };
        }

        /// <summary>
        /// Each added validator type is also recorded in PropertyValidatorTypes under the property
        /// its validator checks, and the list for that property is created on first use. For
        /// example, two validators that both check "Value" end up in one list with two entries.
        /// </summary>
        public void AddElement<TElementType>(
            object aTargetObject, string aPropertyName, string aParentPropertyName,
            IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags )
        {
            TraitValue lTraitValue = aTargetObject as TraitValue;
            if( lTraitValue != null && aPropertyName == "ValidatorTypes" )
            {
                TypeInfo lValidatorType = aValue as TypeInfo;

                lTraitValue.DoInCustodianMode( delegate(TraitValue mdl) 
                {
                    ITraitValidator lValidator = TraitManager.Instance.LookupTraitValidator( lValidatorType );
                    if(!mdl.PropertyValidatorTypes.TryGetValue( lValidator.PropertyToValidate, out List<TypeInfo> lList ))
                    {
                        lList = new List<TypeInfo>();
                        mdl.PropertyValidatorTypes[lValidator.PropertyToValidate] = lList;
                    }
                    lList.Add( lValidatorType );
                } );

            }
        }
    }
}
