/*
 * Declares the contract for a service that manages traits, features and model templates, and
 * resolves trait metadata across override layers. The abstract TraitManager mixes three groups of
 * members: abstract queries and edits that a subclass implements, static members that forward to
 * TraitManagerImpl, and one static helper, GetModelType, that works on its own. Most trait queries
 * come in pairs: one form takes a model plus a ModelReference<TraitOverride>, the other takes a
 * trait object plus a property name and a metadata type. Nested classes carry layer paths,
 * metadata origins and edit-mode event data. Nested static classes hold fixed ids and default
 * technical names.
 */
namespace ZenreLio.General.ModelCustomization.Tools {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Data;
    using System.Windows;
    using Elravo.ModelFramework.Name;
    using Elravo.ModelFramework.Enums;
    using Elravo.ModelFramework.ProjectPartitioning;
    using ZalreZo.Bootstrapping;
    using Elravo.Tools.StaticUtils;


    /// <summary>
    /// The constructor is protected and several members are internal abstract, so only a class in
    /// this assembly can be a concrete TraitManager. Callers get the working object through the
    /// static Instance property, which returns TraitManagerImpl.Instance.
    /// </summary>
    public abstract class TraitManager {
        /// <summary>
        /// Read-only state the implementation exposes for the current edit session: the active lock
        /// wrapper, the model it locks and the model being edited. There are no setters here, so
        /// changing them is up to the implementation.
        /// </summary>
        public abstract ILockWrapper CurrentObjectLock {
            get;
        }
        public abstract Elravo.ModelFramework.BusinessModel CurrentlyLockedModel {
            get;
        }
        public abstract Elravo.ModelFramework.BusinessModel CurrentlyEditedModel {
            get;
        }
        /// <summary>
        /// Uses the EditModeChangedEventHandler delegate declared below, so subscribers receive an
        /// EditModeChangedEventArgs that carries the ILockWrapper involved.
        /// </summary>
        public abstract event TraitManager.EditModeChangedEventHandler OnEditModeChanged;
        /// <summary>
        /// Both hooks report success as a bool. The claim hook takes the ProjPartitionModel it
        /// concerns, while the load hook takes no argument.
        /// </summary>
        public abstract bool PostClaimHandling(Elravo.ModelFramework.ProjectPartitioning.ProjPartitionModel aPartition);
        public abstract bool PostLoadHandling();
        /// <summary>
        /// Both lookups return an ObservableList&lt;FeatureOverride&gt; keyed by an
        /// IModelWithFeatureStorage. The Update and Release members below take the same key, and
        /// the parameterless Update overload needs no model at all.
        /// </summary>
        public abstract Elravo.ModelFramework.ObservableList<FeatureOverride> RequestFeatureOverrideDecorators(IModelWithFeatureStorage aModel);
        public abstract Elravo.ModelFramework.ObservableList<FeatureOverride> TryGetFeatureOverrideDecorators(IModelWithFeatureStorage aModel);
        /// <summary>
        /// Returns a List, not a set, of the decorators that refer to the given trait override.
        /// </summary>
        public abstract System.Collections.Generic.List<TraitOverrideDecorator> GetReferencingDecoratorsForTraitOverride(TraitOverride aSearchTraitOverride);
        public abstract void UpdateFeatureOverrideDecorators(IModelWithFeatureStorage aModel);
        public abstract void UpdateFeatureOverrideDecorators();
        public abstract void ReleaseFeatureOverrideDecoratorWithModel(IModelWithFeatureStorage aModel);
        public abstract void ReleaseFeatureOverrideDecorators(IModelWithFeatureStorage aModel);
        public abstract bool IsTraitReady(TraitBase aTraitObject);
        public abstract System.Type GetTraitTemplateCategoryType(System.Type aTraitTemplateType);
        /// <summary>
        /// The non-generic overload starts from a TraitOverride. The generic overload starts from a
        /// TraitTemplate and narrows its element type to T, which must derive from TraitOverride.
        /// </summary>
        public abstract System.Collections.Generic.IEnumerable<TraitOverride> GetSiblingsCollection(TraitOverride aTraitOverride);
        public abstract System.Collections.Generic.IEnumerable<T> GetSiblingsCollection<T>(TraitTemplate aTraitTemplate) where T : TraitOverride;
        public abstract System.Collections.Generic.List<string> GetTraitPropertyNames(TraitBase aTraitObject);
        public abstract TraitTemplatesTypedFolder GetTraitTemplateTypedRootFolder(ITraitTemplatesTypedFolder aTraitTemplateFolder);
        public abstract System.Collections.Generic.IEnumerable<System.Type> GetAllowedChildrenTypes(ITraitTemplatesTypedFolder aTraitTemplateFolder);
        public abstract System.Collections.Generic.HashSet<TraitOverride> GetReferencingTraits(TraitOverride aTraitOverride);
        public abstract System.Collections.Generic.HashSet<FeatureBase> GetReferencingFeatures(TraitOverride aTraitOverride);
        /// <summary>
        /// Because aUniqueSuggestion is an out parameter, C# makes the implementation assign it on
        /// every normal return, so a caller always receives a value there, whatever the bool result
        /// is.
        /// </summary>
        public abstract bool IsTraitTemplateNameFeasible(TraitOverride aTraitOverride, string aUserChoice, out string aUniqueSuggestion);
        /// <summary>
        /// Gives back two results through out parameters, a folder id and a template type, and has
        /// no return value. Both are assigned on any normal return.
        /// </summary>
        public abstract void GetTraitTemplateCreationInfo(TraitOverride aTraitOverride, out ulong aFolderId, out System.Type aTraitTemplateType);
        /// <summary>
        /// Takes the display name and target folder as inputs and returns the resulting
        /// TraitTemplate.
        /// </summary>
        public abstract TraitTemplate TurnFeatureTraitIntoTraitTemplate(TraitOverride aTraitOverride, string aDisplayName, ITraitTemplatesTypedFolder aTargetFolder);
        /// <summary>
        /// The Try variants take the result by ref, so the caller must assign the variable before
        /// the call. The implementation may also leave that value untouched, which lets it serve as
        /// a fallback, something an out parameter could not do.
        /// </summary>
        public abstract bool TryToGetResolvedUserMetaData<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, ref TReturnType aResult);
        public abstract bool TryToGetResolvedUserMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, ref TReturnType aResult);
        /// <summary>
        /// The TryToGetResolvedMetaData and GetResolvedMetaData overloads differ in two ways: how
        /// the trait is addressed (model plus reference, or object plus property name plus metadata
        /// type) and whether a TraitLayers limit is passed. The "User" variants never take a layer
        /// limit.
        /// </summary>
        public abstract bool TryToGetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit, ref TReturnType aResult);
        public abstract bool TryToGetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, TraitOverride.TraitLayers aLayerLimit, ref TReturnType aResult);
        public abstract TReturnType GetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit);
        public abstract TReturnType GetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, TraitOverride.TraitLayers aLayerLimit);
        public abstract TReturnType GetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract TReturnType GetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType);
        public abstract TReturnType GetResolvedUserMetaData<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract TReturnType GetResolvedUserMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType);
        /// <summary>
        /// Returns a MetaDataOrigin&lt;TReturnType&gt; instead of a bare value, so the caller also
        /// gets the origin layer info and the list of layers, as defined in the nested class below.
        /// </summary>
        public abstract TraitManager.MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit);
        public abstract TraitManager.MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit);
        /// <summary>
        /// Both return bool. Only IsOverriden takes a layer limit, and IsOverridenByUser has no
        /// layer parameter.
        /// </summary>
        public abstract bool IsOverriden(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit);
        public abstract bool IsOverridenByUser(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        /// <summary>
        /// The first two ContainsOverride overloads name one property. ContainsOverrides checks a
        /// whole trait for a given metadata type, and a feature counterpart appears further down.
        /// </summary>
        public abstract bool ContainsOverride(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        public abstract bool ContainsOverride(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        public abstract bool ContainsOverrides(TraitOverride aTraitObject, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        /// <summary>
        /// These three checks take only a value object (multi-language text, a single
        /// ModelDependency, or a dependency collection), with no trait or property name.
        /// </summary>
        public abstract bool IsTextTraitValueOverriden(Elravo.ModelFramework.Localization.ElravoMultiLanguageText aValue);
        public abstract bool IsReferenceSlotTraitValueOverriden(Elravo.ModelFramework.ModelDependency aValue);
        public abstract bool IsReferenceStripTraitValueOverriden(ReferenceStripTraitValueModelDependencyCollection aValue);
        /// <summary>
        /// GetAncestor returns one TraitLayerInfo for a given layer. The path methods return lists
        /// of the same type that MetaDataOrigin.Layers holds. The second GetOverridingPath overload
        /// filters with a Predicate&lt;TraitBase&gt; and stops at a layer limit.
        /// </summary>
        public abstract TraitManager.TraitLayerInfo GetAncestor(TraitBase aTraitObject, TraitOverride.TraitLayers aLayer);
        public abstract System.Collections.Generic.List<TraitManager.TraitLayerInfo> GetOverridingPath(TraitBase aTraitObject);
        public abstract System.Collections.Generic.List<TraitManager.TraitLayerInfo> GetOverridingPath(TraitBase aTraitObject, TraitOverride.TraitLayers aLayerLimit, Predicate<TraitBase> aPredicate);
        public abstract TraitManager.TraitLayerInfo GetRelevantAncestor(TraitBase aTraitObject);
        public abstract System.Collections.Generic.List<TraitManager.TraitLayerInfo> GetCondensedOverridingPath(TraitBase aTraitObject);
        /// <summary>
        /// Looks up the originating TraitValue for any TraitBase, whether template or override.
        /// </summary>
        public abstract TraitValue GetOriginTraitValue(TraitBase aTraitObject);
        /// <summary>
        /// Goes the other way from GetTraitLayer: given an override and a layer, it returns the
        /// TraitBase for that layer.
        /// </summary>
        public abstract TraitBase GetTraitPerLayer(TraitOverride aTraitOverride, TraitOverride.TraitLayers aLayer);
        /// <summary>
        /// Each permission check exists in both addressing forms, and every form takes a property
        /// name.
        /// </summary>
        public abstract bool IsOverridingAllowed(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, string aPropertyName);
        public abstract bool IsOverridingAllowed(TraitOverride aTraitOverride, string aPropertyName);
        public abstract bool IsClearingOverrideAllowed(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, string aPropertyName);
        public abstract bool IsClearingOverrideAllowed(TraitOverride aTraitOverride, string aPropertyName);
        /// <summary>
        /// Takes the trait, property name and metadata type of a change so that implementations can
        /// send it on to dependent traits.
        /// </summary>
        public abstract void RaiseChainedTraitPropertyChanged(TraitOverride aTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        public abstract void RemoveTraitOverrideDependencies(TraitOverride aTraitOverride);
        public abstract TraitOverride.TraitLayers GetTraitLayer(TraitBase aTraitObject);
        /// <summary>
        /// Returns the trait reference and reports the owning model through an out parameter. The
        /// caller needs both to call the model-plus-reference overloads.
        /// </summary>
        public abstract Elravo.ModelFramework.ModelReference<TraitOverride> GetTraitOverrideForModelValue(Elravo.ModelFramework.BusinessModel aModelValue, out IModelWithFeatureStorage aModel);
        public abstract string GetUserTraitValueAsString(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract string GetUserTraitValueAsString(TraitBase aTraitObject);
        /// <summary>
        /// Returns the display name and reports the LocalizationMode through an out parameter. The
        /// EnumTraitValueEntry overloads have no such output.
        /// </summary>
        public abstract string GetDisplayName(TraitBase aTraitObject, out Elravo.ModelFramework.Enums.LocalizationMode aLocaMode);
        public abstract string GetDisplayName(EnumTraitValueEntry aEnumTraitValueEntry);
        public abstract void SetDisplayName(TraitBase aTraitObject, string aValue);
        public abstract void SetDisplayName(EnumTraitValueEntry aEnumTraitValueEntry, string aValue);
        /// <summary>
        /// The text getters come in three flavours: a numeric language id, an aIsLocalized flag, or
        /// neither. Each flavour exists in both addressing forms.
        /// </summary>
        public abstract string GetTextTraitValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, int aLangId);
        public abstract string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName, int aLangId);
        public abstract string GetTextTraitValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, bool aIsLocalized);
        public abstract string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName, bool aIsLocalized);
        public abstract string GetTextTraitValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName);
        /// <summary>
        /// Text setters always write through a TraitOverride or a model reference and never through
        /// a TraitBase. The longer overloads add an aIsLocalized flag or a language id, and
        /// optionally an aOrderLId string.
        /// </summary>
        public abstract void SetTextTraitValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, string aValue);
        public abstract void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue);
        public abstract void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, bool aIsLocalized);
        public abstract void SetTextTraitValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, string aValue, bool aIsLocalized, string aOrderLId);
        public abstract void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, bool aIsLocalized, string aOrderLId);
        public abstract void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, int aLangId);
        public abstract void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, int aLangId, string aOrderLId);
        /// <summary>
        /// The value can be given directly or built by a Func that receives a BusinessModel. Only
        /// the TraitOverride overloads take aSealProperty, so the model-address overloads give the
        /// caller no say over sealing.
        /// </summary>
        public abstract TValueType OverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, Func<Elravo.ModelFramework.BusinessModel, TValueType> aValueCreator);
        public abstract TValueType OverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Func<Elravo.ModelFramework.BusinessModel, TValueType> aValueCreator, bool aSealProperty);
        public abstract TValueType OverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, TValueType aValue);
        public abstract TValueType OverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TValueType aValue, bool aSealProperty);
        /// <summary>
        /// The first pair only requires a reference type and builds the value with a Func. The
        /// BaseModel overloads add a new() constraint, so an implementation can construct a default
        /// instance and hand it to an optional init Action together with a BusinessModel.
        /// </summary>
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, Func<Elravo.ModelFramework.BusinessModel, TValueType> aValueCreator) where TValueType : class;
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Func<Elravo.ModelFramework.BusinessModel, TValueType> aValueCreator, bool aSealProperty) where TValueType : class;
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait, Action<TValueType, Elravo.ModelFramework.BusinessModel> aInitAction) where TValueType : Elravo.ModelFramework.BaseModel, new();
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Action<TValueType, Elravo.ModelFramework.BusinessModel> aInitAction, bool aSealProperty) where TValueType : Elravo.ModelFramework.BaseModel, new();
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, bool aSealProperty) where TValueType : Elravo.ModelFramework.BaseModel, new();
        public abstract TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait) where TValueType : Elravo.ModelFramework.BaseModel, new();
        /// <summary>
        /// Typed shortcuts for reference-slot and script values. They return a ModelDependency or a
        /// ScriptTraitExpression, and each has both addressing forms.
        /// </summary>
        public abstract Elravo.ModelFramework.ModelDependency GetOrOverrideReferenceSlotTraitDataValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract Elravo.ModelFramework.ModelDependency GetOrOverrideReferenceSlotTraitDataValue(TraitOverride aTraitOverride);
        public abstract ScriptTraitExpression GetOrOverrideScriptTraitDataValue(TraitOverride aTraitOverride);
        public abstract ScriptTraitExpression GetOrOverrideScriptTraitDataValue(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        /// <summary>
        /// Seal and ClearSeal form a pair that works on one named property of a TraitOverride.
        /// </summary>
        public abstract void SealTraitDataValue(TraitOverride aTraitOverride, string aPropertyName);
        public abstract void ClearTraitDataValueSeal(TraitOverride aTraitOverride, string aPropertyName);
        /// <summary>
        /// Removal comes as a bulk overload taking an IEnumerable and a single-item overload.
        /// </summary>
        public abstract void RemoveFeatureTraits(IEnumerable<TraitOverride> aTraitOverrides);
        public abstract void RemoveFeatureTrait(TraitOverride aTraitOverride);
        /// <summary>
        /// Returns a TraitWrapperLock, which is the exact parameter type of the internal
        /// BeginEditTrait, FinishEditTrait and CancelEditTrait members below.
        /// </summary>
        public abstract TraitWrapperLock LockTrait(TraitTemplate aTraitTemplate);
        public abstract void InitTraitTemplate(TraitTemplate aTraitTemplate);
        public abstract void SealTraitTemplateProperties(TraitTemplate aTraitTemplate);
        /// <summary>
        /// Positions use System.Windows.Point, with double coordinates. The creation call takes the
        /// target feature, the origin trait and the starting position.
        /// </summary>
        public abstract TraitOverride CreateFeatureTrait(FeatureBlueprint aTargetFeature, TraitOverride aOriginTrait, Point aPosition);
        public abstract TraitOverride GetHomeFeatureTrait(TraitOverride aTraitObject);
        public abstract Point GetFeatureTraitPosition(TraitOverride aTraitObject);
        /// <summary>
        /// One overload names the home feature explicitly, and the other leaves it out.
        /// </summary>
        public abstract void SetFeatureTraitPosition(TraitOverride aTraitObject, Point aPosition, FeatureBlueprint aHomeFeature);
        public abstract void SetFeatureTraitPosition(TraitOverride aTraitObject, Point aPosition);
        public abstract void ClearPropertyMetaData(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract void ClearPropertyMetaData(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyTypes);
        public abstract bool IsInplaceTrait(TraitBase aTraitObject);
        public abstract bool IsMetaDataOrigin(TraitOverride aTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        /// <summary>
        /// The default for aStopOnFirst comes from the declaration the call binds to. A call made
        /// through a TraitManager reference gets false, whatever default an override declares.
        /// </summary>
        public abstract System.Collections.Generic.List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, string aPropertyName);
        public abstract System.Collections.Generic.List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, string aPropertyName, bool aThrowingOnFatals);
        public abstract System.Collections.Generic.List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, object aValue, bool aStopOnFirst = false);
        /// <summary>
        /// Violation queries return a ViolationTypes value for single dependencies and candidate
        /// models. The last collection overload instead returns a list of
        /// ModelDependencyConstraintViolationInfo for a whole reference strip.
        /// </summary>
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(Elravo.ModelFramework.ModelDependency aModelDependency);
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(TraitOverride aTraitOverride, Elravo.ModelFramework.BaseModel aCandidateModel);
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(Elravo.ModelFramework.ModelReference<TraitOverride> aTemplateTrait, Elravo.ModelFramework.BaseModel aCandidateModel);
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(Elravo.ModelFramework.ModelDependency aModelDependency, Elravo.ModelFramework.BaseModel aCandidateModel);
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyCollectionConstraintViolations(TraitOverride aReferenceStripTraitOverride, Elravo.ModelFramework.BaseModel aCandidateModel);
        public abstract ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyCollectionConstraintViolations(Elravo.ModelFramework.ModelReference<TraitOverride> aTemplateTrait, Elravo.ModelFramework.BaseModel aCandidateModel);
        public abstract System.Collections.Generic.List<ModelDependencyConstraintViolationInfo> GetModelDependencyCollectionConstraintViolations(TraitOverride aReferenceStripTraitOverride);
        /// <summary>
        /// Enum checks cover a single entry, which returns a ViolationTypes value, and a whole
        /// definition, which returns a list of violation infos.
        /// </summary>
        public abstract EnumEntryViolationInfo.ViolationTypes GetEnumEntryViolations(EnumTraitValueEntry aEntry);
        public abstract System.Collections.Generic.List<EnumEntryViolationInfo> GetEnumDefinitionViolations(EnumTraitValueDefinition aDefinition);
        public abstract EnumTraitValueEntry GetEnumValueEntry(IModelWithFeatureStorage aModel, Elravo.ModelFramework.ModelReference<TraitOverride> aFeatureTrait);
        public abstract EnumTraitValueEntry GetEnumValueEntry(TraitBase aTraitValue);
        /// <summary>
        /// The index is a nullable int, so null is a legal argument distinct from any position.
        /// </summary>
        public abstract EnumTraitValueEntry GetEnumValueEntry(TraitBase aTraitValue, int? aIndex);
        /// <summary>
        /// An observable list of references to the basic trait overrides. The BasicTraitIds class
        /// below holds fixed ids under the same naming.
        /// </summary>
        public abstract Elravo.ModelFramework.ObservableList<Elravo.ModelFramework.ModelReference<TraitOverride>> BasicTraitsReferences {
            get;
        }
        /// <summary>
        /// The feature members repeat the trait layer queries (ancestor, overriding path, relevant
        /// ancestor, condensed path), using FeatureBase, FeatureOverride.FeatureLayers and
        /// FeatureLayerInfo.
        /// </summary>
        public abstract bool IsFeatureReady(FeatureBase aFeature);
        public abstract FeatureBlueprint GetHomeFeature(FeatureBase aFeatureObject);
        public abstract bool ContainsOverrides(FeatureOverride aFeatureObject, TraitOverrideMetaData.MetaDataTypes aMetaDataType);
        public abstract TraitManager.FeatureLayerInfo GetAncestor(FeatureBase aFeatureObject, FeatureOverride.FeatureLayers aLayer);
        public abstract System.Collections.Generic.List<TraitManager.FeatureLayerInfo> GetOverridingPath(FeatureBase aFeatureObject);
        public abstract System.Collections.Generic.List<TraitManager.FeatureLayerInfo> GetOverridingPath(FeatureBase aFeatureObject, FeatureOverride.FeatureLayers aLayerLimit, Predicate<FeatureBase> aPredicate);
        public abstract TraitManager.FeatureLayerInfo GetRelevantAncestor(FeatureBase aFeatureObject);
        public abstract System.Collections.Generic.List<TraitManager.FeatureLayerInfo> GetCondensedOverridingPath(FeatureBase aFeatureObject);
        /// <summary>
        /// Referencing lookups return HashSets, so each referencing object shows up at most once.
        /// </summary>
        public abstract System.Collections.Generic.HashSet<FeatureOverride> GetReferencingFeatureOverrides(FeatureBase aFeatureBlueprint);
        public abstract System.Collections.Generic.HashSet<ModelTemplate> GetReferencingModelTemplates(FeatureBlueprint aFeatureBlueprint);
        /// <summary>
        /// Each generator takes the folder to create in and returns the new FeatureBlueprint. There
        /// are two legacy variants and two current variants.
        /// </summary>
        public abstract FeatureBlueprint GenerateLegacyEntityBasicCharFeature(IFeaturesFolder aFolder);
        public abstract FeatureBlueprint GenerateLegacyEntityExtendedCharFeature(IFeaturesFolder aFolder);
        public abstract FeatureBlueprint GenerateEntityBasicCharFeature(IFeaturesFolder aFolder);
        public abstract FeatureBlueprint GenerateEntityExtendedCharFeature(IFeaturesFolder aFolder);
        public abstract void RemoveFeatureDependencies(FeatureBase aFeatureBlueprint);
        public abstract FeatureOverride.FeatureLayers GetFeatureLayer(FeatureBase aFeatureObject);
        /// <summary>
        /// Returns the FeatureWrapperLock that the internal feature edit members take.
        /// </summary>
        public abstract FeatureWrapperLock LockFeature(FeatureBlueprint aFeature);
        public abstract FeatureOverride CreateTemplateFeature(FeatureBlueprint aOriginFeature, ModelTemplate aTargetTemplate);
        public abstract bool ContainsFeature(FeatureBase aFeature, ModelTemplate aModelTemplate);
        public abstract bool IsInplaceFeature(FeatureBase aFeature);
        public abstract void RemoveTemplateFeatures(IEnumerable<FeatureOverride> aFeatures);
        public abstract void RemoveTemplateFeature(FeatureOverride aFeature);
        /// <summary>
        /// Moves a template feature to an int position. The valid range is left to the
        /// implementation.
        /// </summary>
        public abstract void MoveTemplateFeature(FeatureOverride aFeature, int aNewPos);
        /// <summary>
        /// Takes icon data as a raw byte array for a model template.
        /// </summary>
        public abstract void SetIconData(ModelTemplate aModelTemplate, byte[] aData);
        /// <summary>
        /// Returns the ModelTemplateWrapperLock that the internal template edit members take.
        /// </summary>
        public abstract ModelTemplateWrapperLock LockModelTemplate(ModelTemplate aModelTemplate);
        public abstract void RemoveModelTemplateDependencies(ModelTemplate aModelTemplate);
        /// <summary>
        /// The main-character generator accepts any IModelTemplatesTypedFolder and two features.
        /// The supporting-character generator requires the concrete ModelTemplatesTypedFolder and
        /// one feature.
        /// </summary>
        public abstract ModelTemplate GenerateMainCharacterDefaultEntityTemplate(IModelTemplatesTypedFolder aFolder, FeatureBlueprint aBasicFeature, FeatureBlueprint aExtendedFeature);
        public abstract ModelTemplate GenerateSupportingCharacterDefaultTemplate(ModelTemplatesTypedFolder aFolder, FeatureBlueprint aBasicFeature);
        public abstract void SwitchModelTemplate(ModelTemplate aTemplate, IModelWithFeatureStorage aParent);
        public abstract System.Collections.Generic.HashSet<IModelWithFeatureStorage> GetReferencingModels(ModelTemplate aModelTemplate);
        /// <summary>
        /// Looks up a validator by TypeInfo rather than by a System.Type.
        /// </summary>
        public abstract ITraitValidator LookupTraitValidator(TypeInfo aValidatorType);
        /// <summary>
        /// Begin, Finish and Cancel each take the lock object returned by the matching Lock method
        /// above, and return the edited item. Because these members are internal, code outside this
        /// assembly cannot call them directly.
        /// </summary>
        internal abstract TraitTemplate BeginEditTrait(TraitWrapperLock aLock);
        internal abstract TraitTemplate FinishEditTrait(TraitWrapperLock aLock);
        internal abstract TraitTemplate CancelEditTrait(TraitWrapperLock aLock);
        internal abstract FeatureBlueprint BeginEditFeature(FeatureWrapperLock aLock);
        internal abstract FeatureBlueprint FinishEditFeature(FeatureWrapperLock aLock);
        internal abstract FeatureBlueprint CancelEditFeature(FeatureWrapperLock aLock);
        internal abstract ModelTemplate BeginEditModelTemplate(ModelTemplateWrapperLock aLock);
        internal abstract ModelTemplate FinishEditModelTemplate(ModelTemplateWrapperLock aLock);
        internal abstract ModelTemplate CancelEditModelTemplate(ModelTemplateWrapperLock aLock);
        /// <summary>
        /// Every call forwards to TraitManagerImpl.Instance, so the returned object is whatever
        /// that member holds at the time of the call.
        /// </summary>
        public static TraitManager Instance {
            get {
                return TraitManagerImpl.Instance;
            }
        }
        /// <summary>
        /// Initialize and Deinitialize forward to TraitManagerImpl. The layer-info constructors
        /// below read Instance, so their results depend on the state these calls leave behind.
        /// </summary>
        public static void Initialize() {
            TraitManagerImpl.Initialize();
        }
        public static void Deinitialize() {
            TraitManagerImpl.Deinitialize();
        }
        /// <summary>
        /// These three id helpers forward unchanged to TraitManagerImpl and add no checks of their
        /// own.
        /// </summary>
        public static ulong GetAllModelTemplatesAllowedId(Type aType) {
			
            return TraitManagerImpl.GetAllModelTemplatesAllowedId(aType);
        }
        public static ulong GetUnsetModelTemplateAllowedId(Type aType) {
			
            return TraitManagerImpl.GetUnsetModelTemplateAllowedId(aType);
        }
        public static bool IsPseudoModelTemplateId(ulong aId) {
			
            return TraitManagerImpl.IsPseudoModelTemplateId(aId);
        }
        /// <summary>
        /// Walks up the folder tree until it reaches a ModelTemplatesTypedFolder and returns its
        /// ModelType. Example: a folder nested two levels below a typed folder recurses twice, then
        /// returns the typed folder's ModelType.
        /// </summary>
        public static TypeInfo GetModelType(IModelTemplatesTypedFolder aFolder) {
			// A null folder fails the verification and yields null. This also ends the walk when a
			// parent turns out to be null.
			if (!ZalreZo.StaticUtils.DebugUtils.Verify(!(aFolder == null))) { return null;
            }
            // The as cast gives null, not an exception, for any folder that is not the concrete
            // typed folder, and the code then falls through to the parent.
            ModelTemplatesTypedFolder tFolder = aFolder as ModelTemplatesTypedFolder;
            if (tFolder != null) return tFolder.ModelType;
            // Both casts are direct casts. A folder that is not an ICParent, or a parent that is
            // not an IModelTemplatesTypedFolder, throws InvalidCastException instead of returning
            // null.
            return GetModelType((IModelTemplatesTypedFolder)((Elravo.ModelFramework.ICParent)aFolder).Parent);
        }
        protected TraitManager() {
        }
        /// <summary>
        /// One entry in an overriding path. One constructor fills Trait and derives Layer, while
        /// the other fills FeatureTrait and Model and fixes Layer to Model. The properties the
        /// chosen constructor does not set stay null.
        /// </summary>
        public class TraitLayerInfo {
            /// <summary>
            /// Gets Layer from TraitManager.Instance.GetTraitLayer, so it needs an available
            /// Instance at construction time.
            /// </summary>
            public TraitLayerInfo(TraitBase aTraitObject) {
                this.Trait = aTraitObject;
                this.Layer = TraitManager.Instance.GetTraitLayer(this.Trait);
            }
            /// <summary>
            /// Never calls the manager: the layer is always TraitLayers.Model, and Trait is left
            /// null.
            /// </summary>
            public TraitLayerInfo(IModelWithFeatureStorage aModel, TraitOverride aFeatureTrait) {
                this.FeatureTrait = aFeatureTrait;
                this.Model = aModel;
                this.Layer = TraitOverride.TraitLayers.Model;
            }
            /// <summary>
            /// The setters are private, so an instance cannot change after construction.
            /// </summary>
            public TraitOverride.TraitLayers Layer { get; private set; }
            public TraitBase Trait { get; private set; }
            public TraitOverride FeatureTrait { get; private set; }
            public IModelWithFeatureStorage Model { get; private set; }
        }
        /// <summary>
        /// The feature counterpart of TraitLayerInfo. It holds only the feature and the layer
        /// obtained from Instance.GetFeatureLayer at construction.
        /// </summary>
        public class FeatureLayerInfo {
            public FeatureLayerInfo(FeatureBase aFeatureObject) {
                this.Feature = aFeatureObject;
                this.Layer = TraitManager.Instance.GetFeatureLayer(this.Feature);
            }
            public FeatureOverride.FeatureLayers Layer { get; private set; }
            public FeatureBase Feature { get; private set; }
        }
        /// <summary>
        /// Receives the EditModeChangedEventArgs directly, with no sender parameter.
        /// </summary>
        public delegate void EditModeChangedEventHandler(EditModeChangedEventArgs aArgs);
        /// <summary>
        /// Result of a metadata origin lookup: the resolved Value, the trait queried, the layer
        /// where the value came from, and the full layer list.
        /// </summary>
        public class MetaDataOrigin<TValueType> {
            public TraitBase CurrentTrait { get; set; }
            public TraitManager.TraitLayerInfo OriginTrait { get; set; }
            public System.Collections.Generic.List<TraitManager.TraitLayerInfo> Layers { get; set; }
            public TValueType Value { get; set; }
            /// <summary>
            /// Reads through OriginTrait, so it throws NullReferenceException while OriginTrait is
            /// unset.
            /// </summary>
            public TraitOverride.TraitLayers OriginTraitLayer {
                get {
                    return this.OriginTrait.Layer;
                }
            }
            /// <summary>
            /// Compares references, because TraitLayerInfo does not override equality. Example:
            /// with Layers holding three entries and OriginTrait being the same object as
            /// Layers[2], the result is true. An empty Layers list throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public bool IsCurrentTraitOrigin {
                get {
                    return this.OriginTrait == this.Layers[this.Layers.Count - 1];
                }
            }
        }
        /// <summary>
        /// Carries the lock wrapper that the edit mode change concerns, set once in the
        /// constructor.
        /// </summary>
        public class EditModeChangedEventArgs : EventArgs {
            public EditModeChangedEventArgs(ILockWrapper aEditModeLock) {
                this.EditModeLock = aEditModeLock;
            }
            public ILockWrapper EditModeLock { get; private set; }
        }
        /// <summary>
        /// Each id is computed once, during static initialization, by passing a constant GUID to
        /// InstanceIdManager.CreateFixedId.
        /// </summary>
        [RunClassConstructorOnStartUp]
        public static class BasicTraitIds {
            public static readonly ulong sNumberBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{CD1974CA-6137-400D-9900-50560871C060}"));
            public static readonly ulong sSmallTextBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{E93B978C-2ABE-4F0D-99FB-A2F91A2E4F36}"));
            public static readonly ulong sMediumTextBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{D39B3B88-D849-44FA-8A13-C396CCB639BD}"));
            public static readonly ulong sLargeTextBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{6E4378EA-B883-47F7-96ED-70A2BF25A976}"));
            public static readonly ulong sBooleanBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{B1D1E6CF-2CCF-4b8a-8C29-B75ABD59B5A7}"));
            public static readonly ulong sEnumBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{6AAEFA6F-E7D8-4A57-94AB-D742F04C126F}"));
            public static readonly ulong sReferenceSlotBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{B88CAD4C-CEE3-462B-A7B1-B31BBD6CB5D0}"));
            public static readonly ulong sReferenceStripBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{AFDADD77-9015-48BD-9F86-A35E7AF7296D}"));
            public static readonly ulong sQueryReferenceStripBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{923BEA3F-90C3-403D-A856-F3BB7A1CEB6B}"));
            public static readonly ulong sSmallScriptBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{63A8A846-AD94-4DEC-A5E9-F8B27969F368}"));
            public static readonly ulong sMediumScriptBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{7D9C3E71-B311-44DD-A1E7-7493440D91C3}"));
            public static readonly ulong sLargeScriptBasicTraitId = Elravo.Tools.IDs.InstanceIdManager.CreateFixedId(new Guid("{C86FD844-DC74-4100-BCF7-29C0FED010A6}"));
        }
        /// <summary>
        /// These are const fields, so C# copies the values into every caller at compile time.
        /// Changing one means recompiling the assemblies that use it.
        /// </summary>
        public static class BasicTraitDefaultTechnicalNames {
            public const string cNumberTrait = "NumberValue";
            public const string cSmallTextTrait = "SmallTextValue";
            public const string cMediumTextTrait = "MediumTextValue";
            public const string cLargeTextTrait = "LargeTextValue";
            public const string cBooleanTrait = "BooleanValue";
            public const string cEnumTrait = "EnumValue";
            public const string cReferenceSlotTrait = "ReferenceSlot";
            public const string cReferenceStripTrait = "ReferenceStrip";
            public const string cQueryReferenceStripTrait = "QueryReferenceStrip";
            public const string cSmallScriptTrait = "SmallScriptValue";
            public const string cMediumScriptTrait = "MediumScriptValue";
            public const string cLargeScriptTrait = "LargeScriptValue";
        }
        /// <summary>
        /// Default technical names for entity traits, held as compile-time string constants.
        /// </summary>
        public static class EntityDefaultTraitTechnicalNames {
            public const string VoiceIdTrait = "VoiceId";
            public const string AgeTrait = "Age";
            public const string SpeciesTrait = "Species";
            public const string BornInTrait = "BornIn";
            public const string SexTrait = "Sex";
            public const string OccupationTrait = "Occupation";
            public const string AccentTrait = "Accent";
            public const string PersonalityTrait = "Personality";
            public const string AppearanceTrait = "Appearance";
            public const string MotivationTrait = "Motivation";
            public const string InnerConflictTrait = "InnerConflict";
            public const string SkillsTrait = "Skills";
            public const string FearsTrait = "Fears";
            public const string HabitsTrait = "Habits";
            public const string FurtherDetailsTrait = "FurtherDetails";
        }
        /// <summary>
        /// Technical names for the default character features made by the Generate methods above.
        /// </summary>
        public static class EntityDefaultFeatureTechnicalNames {
            public const string BasicCharFeatures = "DefaultBasicCharacterFeature";
            public const string ExtendedCharFeatures = "DefaultExtendedCharacterFeature";
        }
        /// <summary>
        /// Technical names for the main and supporting character templates that the template
        /// generators create.
        /// </summary>
        public static class EntityDefaultModelTemplateTechnicalNames {
            public const string MainCharTemplate = "DefaultMainCharacterTemplate";
            public const string SupportingCharTemplate = "DefaultSupportingCharacterTemplate";
        }
    }
}
