/*
 * Manages trait overrides on their different layers: it creates and seals them, sets or clears
 * per-property metadata, reads defaults from trait values, and builds per-model feature decorators
 * from the model's origin template. Writes go through OverrideTraitData, which checks
 * IsOverridingAllowed. It then calls SetMetaData, which delegates to a ClearAndOperateOn method.
 * That method removes the old entry, detaches its parent, disposes it unless it is excluded, and
 * then runs the caller's operation in custodian mode with a setter for the new value. Traits on
 * the Model layer are redirected into the model's FeatureStorage.ValueOverrides and are not stored
 * in per-trait metadata. The mIsOperatingOnMetaData flag is raised for the span of a metadata
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZalreZo.Bootstrapping;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public sealed partial class TraitManagerImpl : TraitManager
    {
        /// <summary>
        /// Property names declared on TraitBase, taken from its static type info when the instance
        /// is constructed.
        /// </summary>
        private readonly List<string> mTraitBasePropertyNames = TraitBase.StaticTypeInfo.PropertyNames;
        /// <summary>
        /// CreateBasicTrait appends every basic trait it creates here.
        /// </summary>
        private readonly List<TraitOverride> mBasicTraits = new List<TraitOverride>();
        private readonly ObservableList<ModelReference<TraitOverride>> mBasicTraitReferences = new ObservableList<ModelReference<TraitOverride>>();
        private readonly Dictionary<TypeInfo, ITraitValidator> mTraitValidatorsCache = new Dictionary<TypeInfo, ITraitValidator>();
        private readonly FeatureOverrideDecoratorsRoot mFeatureOverrideDecoratorsRoot = new FeatureOverrideDecoratorsRoot();

        /// <summary>
        /// Feature decorator caches keyed by model. Each DecoratorsCache carries its own RefCount,
        /// which this file never changes.
        /// </summary>
        private readonly Dictionary<ModelReference<DiagramItem>, DecoratorsCache> mFeatureDecorators = new Dictionary<ModelReference<DiagramItem>, DecoratorsCache>();

        /// <summary>
        /// Used by CreateTraitOverride for the ModelTemplate layer. IsMandatory and TooltipText are
        /// sealed for every trait. Further properties are sealed according to the concrete type of
        /// the origin trait value, so an enum trait only gets the two common seals.
        /// </summary>
        private void SealModelTemplateTraitProperties(TraitOverride aTraitOverride)
        {
            SealTraitDataValue(aTraitOverride, "IsMandatory");
            SealTraitDataValue(aTraitOverride, "TooltipText");

            var traitValue = GetOriginTraitValue(aTraitOverride);
            if (traitValue is NumberTraitValue)
            {
                SealTraitDataValue(aTraitOverride, "MinValue");
                SealTraitDataValue(aTraitOverride, "MaxValue");
                SealTraitDataValue(aTraitOverride, "DisplayThousandsSeparator");
            }
            else if (traitValue is TextTraitValue)
            {
                SealTraitDataValue(aTraitOverride, "PlaceholderValue");
                SealTraitDataValue(aTraitOverride, "MaxLength");
            }
            else if (traitValue is EnumTraitValue)
            {
                //nothing to do here
            }
            else if (traitValue is ReferenceTraitValue)
            {
                SealTraitDataValue(aTraitOverride, "PlaceholderValue");
            }
            else if (traitValue is QueryReferenceStripTraitValue)
            {
                //Value needs to be sealed to prevent version loading and automatic creation of original value from causing endless update loops
                SealTraitDataValue(aTraitOverride, "Value");
            }
        }

        /// <summary>
        /// Passes aValue as the object excluded from disposal. If the same instance is already
        /// stored, it is removed and stored again without being disposed in between.
        /// </summary>
        private TValueType SetMetaData<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TValueType aValue)
        {
            if (aValue == null)
            {
                throw new ArgumentNullException("SetMetaData must not be used with null value, use ClearMetaData instead!");
            }

            this.ClearAndOperateOnModelValueOverride(aModel, aFeatureTrait, aValue, (metaData, setAction) => { setAction(aValue); });
            return aValue;
        }

        /// <summary>
        /// Per-trait variant of the value overload. It applies the same null check and the same
        /// rule that keeps the value from being disposed when it is re-stored.
        /// </summary>
        private TValueType SetMetaData<TValueType>(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, TValueType aValue)
        {
            if (aValue == null)
            {
                throw new ArgumentNullException("SetMetaData must not be used with null value, use ClearMetaData instead!");
            }

            this.ClearAndOperateOnMetaData(aTraitObject, aPropertyName, aMetaPropertyType, aValue, (metaData, setAction) => { setAction(aValue); });
            return aValue;
        }

        /// <summary>
        /// The creator receives the container that will hold the value. Nothing is excluded from
        /// disposal, so any disposable previous value is disposed. If the creator returns null, the
        /// old entry stays removed and the method returns default(TValueType).
        /// </summary>
        private TValueType SetMetaData<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, Func<BusinessModel, TValueType> aValueCreator)
        {
            var valueCreated = default(TValueType);

            this.ClearAndOperateOnModelValueOverride(aModel, aFeatureTrait, null, (metaData, setAction) =>
                                                                             {
                                                                                 valueCreated = aValueCreator(metaData);
                                                                                 if (valueCreated != null)
                                                                                 {
                                                                                     setAction(valueCreated);

                                                                                     var businessModel = valueCreated as BusinessModel;
                                                                                     if (businessModel != null)
                                                                                     {
                                                                                         // Created business models are parented to the
                                                                                         // container they were stored in, which mirrors the
                                                                                         // Parent = null detach done when the entry is
                                                                                         // cleared.
                                                                                         businessModel.Parent = metaData;
                                                                                     }
                                                                                 }
                                                                             });

            return valueCreated;
        }

        /// <summary>
        /// Same create-and-parent flow as the model-storage creator overload, but it targets the
        /// metadata container for aPropertyName on the trait, or the model storage for Model-layer
        /// traits.
        /// </summary>
        private TValueType SetMetaData<TValueType>(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, Func<BusinessModel, TValueType> aValueCreator)
        {
            var valueCreated = default(TValueType);
            this.ClearAndOperateOnMetaData(aTraitObject, aPropertyName, aMetaPropertyType, null, (metaData, setAction) =>
                                                                                                 {
                                                                                                     valueCreated = aValueCreator(metaData);
                                                                                                     if (valueCreated != null)
                                                                                                     {
                                                                                                         setAction(valueCreated);

                                                                                                         var businessModel = valueCreated as BusinessModel;
                                                                                                         if (businessModel != null)
                                                                                                         {
                                                                                                             businessModel.Parent = metaData;
                                                                                                         }
                                                                                                     }
                                                                                                 });
            return valueCreated;
        }

        /// <summary>
        /// Returns true only when the container had to be created. A new TraitOverrideMetaData is
        /// made under the trait, registered in MetaDatas under aPropertyName, and given that
        /// PropertyName. Existing containers are returned untouched and the method returns false.
        /// </summary>
        bool GetOrCreatePropertyMetaData(TraitOverride aTraitObject, string aPropertyName, out TraitOverrideMetaData aResult)
        {
            var metaDataFound = aTraitObject.MetaDatas.TryGetValue(aPropertyName, out aResult);
            if (!metaDataFound)
            {
                var res = ModelGenerator.Make<TraitOverrideMetaData>(aTraitObject);
                aTraitObject.DoInCustodianMode(trait => { trait.MetaDatas[aPropertyName] = res; });
                res.DoInCustodianMode(currMetaData => { currMetaData.PropertyName = aPropertyName; });

                aResult = res;
            }
            return !metaDataFound;
        }

        /// <summary>
        /// Throws ArgumentException when the home feature has no grid position recorded for the
        /// trait.
        /// </summary>
        private Point GetFeatureTraitPosition(TraitOverride aTraitObject, FeatureBlueprint aHomeFeature)
        {
            Point point;
            if (!aHomeFeature.TraitPositions.TryGetValue(new ModelReference<TraitOverride>(aTraitObject), out point))
            {
                throw new ArgumentException(String.Format("Trait {0} has no grid position in feature {1}!", aTraitObject.DisplayName, aHomeFeature.DisplayName));
            }

            return point;
        }

        /// <summary>
        /// Returns false without touching anything when the model is null. Otherwise the result is
        /// true only if an existing override was removed. Storing a value where none existed
        /// returns false, because that write does not count as a change.
        /// </summary>
        private bool ClearAndOperateOnModelValueOverride(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, object aExcludedFromDisposal, Action<BusinessModel, Action<object>> aOperation)
        {
            if (!DebugUtils.Verify(aModel != null))
            {
                return false;
            }

            var storage = aModel.FeatureStorage;

            var dataChanged = false;

            object currentMetaData;
            if (storage.ValueOverrides.TryGetValue(aFeatureTrait, out currentMetaData))
            {
                // The old entry is removed before the operation runs, so the operation always
                // writes into an empty slot. If the operation stores nothing, the override is
                // cleared.
                storage.DoInCustodianMode(s => s.ValueOverrides.Remove(aFeatureTrait));
                dataChanged = true;
            }

            var owningDataModel = currentMetaData as BusinessModel;
            if (owningDataModel != null)
            {
                owningDataModel.Parent = null;
            }

            var disposableMetaData = currentMetaData as IDisposable;
            if (disposableMetaData != null && !ReferenceEquals(currentMetaData, aExcludedFromDisposal))
            {
                disposableMetaData.WrappedDispose();
            }

            if (aOperation != null)
            {
                storage.DoInCustodianMode(m => aOperation(m, newValue => storage.ValueOverrides[aFeatureTrait] = newValue));
            }

            return dataChanged;
        }

        /// <summary>
        /// Variant for trait decorators. The storage comes from the decorator owner's model, and
        /// the key is the id of the decorator's home feature trait, so all decorators over the same
        /// home trait share one override slot.
        /// </summary>
        private bool ClearAndOperateOnModelValueOverride(TraitOverrideDecorator aTraitObject, object aExcludedFromDisposal, Action<BusinessModel, Action<object>> aOperation)
        {
            var currentModel = aTraitObject.Owner.Model as IModelWithFeatureStorage;
            if (!DebugUtils.Verify(currentModel != null))
            {
                return false;
            }

            var storage = currentModel.FeatureStorage;

            var dataChanged = false;

            var baseTraitRef = new ModelReference<TraitOverride>(GetHomeFeatureTrait(aTraitObject).Id);

            object currentMetaData;
            if (storage.ValueOverrides.TryGetValue(baseTraitRef, out currentMetaData))
            {
                storage.DoInCustodianMode(s => s.ValueOverrides.Remove(baseTraitRef));
                dataChanged = true;
            }

            var owningDataModel = currentMetaData as BusinessModel;
            if (owningDataModel != null)
            {
                owningDataModel.Parent = null;
            }

            var disposableMetaData = currentMetaData as IDisposable;
            if (disposableMetaData != null && !ReferenceEquals(currentMetaData, aExcludedFromDisposal))
            {
                disposableMetaData.WrappedDispose();
            }

            if (aOperation != null)
            {
                storage.DoInCustodianMode(m => aOperation(m, newValue => storage.ValueOverrides[baseTraitRef] = newValue));
            }

            return dataChanged;
        }

        /// <summary>
        /// For traits on the Model layer, only the Value property with the Value meta type is
        /// accepted, and the call is forwarded to model feature storage. Any other combination
        /// fails verification and returns false.
        /// </summary>
        private bool ClearAndOperateOnMetaData(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, object aExcludedFromDisposal, Action<BusinessModel, Action<object>> aOperation)
        {
            if (GetTraitLayer(aTraitObject) == TraitOverride.TraitLayers.Model)
            {
                if (!DebugUtils.Verify(aPropertyName == "Value", "Models may only override the Value property of traits!"))
                {
                    return false;
                }

                if (!DebugUtils.Verify(aMetaPropertyType == TraitOverrideMetaData.MetaDataTypes.Value, "Models may only have meta property type value overrides!"))
                {
                    return false;
                }

                var traitDecorator = aTraitObject as TraitOverrideDecorator;
                if (!DebugUtils.Verify(traitDecorator != null, "Trait override on model layer is no decorator!"))
                {
                    return false;
                }

                return this.ClearAndOperateOnModelValueOverride(traitDecorator, aExcludedFromDisposal, aOperation);
            }

            // Only the outermost call raises the flag, and the finally block clears it. A nested
            // call therefore cannot reset the flag while the outer operation is still running.
            var initialIsOperatingOnValueProperty = !mIsOperatingOnMetaData;

            if (initialIsOperatingOnValueProperty)
            {
                mIsOperatingOnMetaData = true;
            }

            try
            {
                var dataChanged = false;

                TraitOverrideMetaData metaData;
                // The container may be created only for this call. It is dropped again below if it
                // ends up empty.
                var wasCreated = GetOrCreatePropertyMetaData(aTraitObject, aPropertyName, out metaData);

                object currentMetaData;
                if (metaData.MetaData.TryGetValue(aMetaPropertyType, out currentMetaData))
                {
                    metaData.DoInCustodianMode(mdl => mdl.MetaData.Remove(aMetaPropertyType));
                    dataChanged = true;
                }

                var ownerDataModel = currentMetaData as BusinessModel;
                if (ownerDataModel != null)
                {
                    ownerDataModel.Parent = null;
                }

                var disposableMetaData = currentMetaData as IDisposable;
                if (disposableMetaData != null && !ReferenceEquals(currentMetaData, aExcludedFromDisposal))
                {
                    disposableMetaData.WrappedDispose();
                }

                if (aOperation != null)
                {
                    metaData.DoInCustodianMode(m => aOperation(m, newValue => metaData.MetaData[aMetaPropertyType] = newValue));
                }

                // Empty containers are never left behind. Worked cases: a new container that gets
                // a value returns true through wasCreated; a new container that stays empty is
                // removed and returns false, since nothing changed overall; an existing container
                // whose last entry is cleared returns true.
                if ((metaData.MetaData).Count == 0)
                {
                    aTraitObject.DoInCustodianMode(mdl => mdl.MetaDatas.RemoveAndDispose(aPropertyName));
                    if (!wasCreated)
                    {
                        dataChanged = true;
                    }
                }
                else
                {
                    dataChanged |= wasCreated;
                }

                return dataChanged;
            }
            finally
            {
                if (initialIsOperatingOnValueProperty)
                {
                    mIsOperatingOnMetaData = false;
                }
            }
        }

        /// <summary>
        /// Returns the template feature whose base feature id equals the blueprint's id. Returns
        /// null when the model has no origin template or no feature matches.
        /// </summary>
        private FeatureOverride GetModelTemplateFeature(IModelWithFeatureStorage aModel, FeatureOverride aFeatureBlueprint)
        {
            var template = aModel.FeatureStorage.OriginTemplate.Model;
            if (template == null)
            {
                return null;
            }

            return template.Features.FirstOrDefault(f => f.BaseFeature.Id == aFeatureBlueprint.Id);
        }

        /// <summary>
        /// Walks from the trait to its parent feature blueprint, then to the matching template
        /// feature, then to the template trait based on aFeatureTrait. Returns null if any step
        /// finds nothing, including when the trait's parent is not a FeatureBlueprint.
        /// </summary>
        private TraitOverride GetModelTemplateTrait(IModelWithFeatureStorage aModel, TraitOverride aFeatureTrait)
        {
            var aFeatureBlueprint = aFeatureTrait.Parent as FeatureBlueprint;
            if (aFeatureBlueprint == null)
            {
                return null;
            }

            var template = aModel.FeatureStorage.OriginTemplate.Model;
            if (template == null)
            {
                return null;
            }

            var templateFeature = template.Features.FirstOrDefault(f => f.BaseFeature.Id == aFeatureBlueprint.Id);
            if (templateFeature == null)
            {
                return null;
            }

            return templateFeature.Traits.FirstOrDefault(t => t.BaseTrait.Id == aFeatureTrait.Id);
        }

        /// <summary>
        /// Reads the value of a property on the underlying trait value, with no overrides applied.
        /// Meta types that the switch does not handle yield null, so TReturnType must be able to
        /// take null in those cases.
        /// </summary>
        private TReturnType GetValue<TReturnType>(TraitValue aTraitValueObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            object propertyValue = null;

            switch (aMetaDataType)
            {
                case TraitOverrideMetaData.MetaDataTypes.Value:
                    try
                    {
                        var valueProperty = aTraitValueObject.TypeInfo.GetPropertyInfo(aPropertyName);
                        propertyValue = ReflectUtils.GetPropertyValue(aTraitValueObject, valueProperty);
                    }
                    catch (TypeInfoManager.PropertyDoesNotExistException)
                    {
                        // A property that is missing from the value's type info is reported as a
                        // TraitPropertyMissingException for the trait value and property, not as a
                        // type-info error.
                        throw new TraitPropertyMissingException(aTraitValueObject, aPropertyName, null);
                    }
                    break;
                case TraitOverrideMetaData.MetaDataTypes.Overrideability:
                    // At the trait value level, every property is overridable.
                    propertyValue = true;
                    break;
                case TraitOverrideMetaData.MetaDataTypes.ValidatorTypes:
                    List<TypeInfo> propertyValidatorTypes;
                    // Yields null when no validator list is registered for the property.
                    if (aTraitValueObject.PropertyValidatorTypes.TryGetValue(aPropertyName, out propertyValidatorTypes))
                    {
                        propertyValue = propertyValidatorTypes;
                    }
                    break;
            }

            return (TReturnType)propertyValue;
        }

        /// <summary>
        /// Creates a trait on the BasicTrait layer with no parent and the given static id. It sets
        /// the name key, technical name and grid size, and adds the trait to mBasicTraits.
        /// </summary>
        private TraitOverride CreateBasicTrait(TraitValue aBase, ulong aStaticId, string aLId, string aDefaultTechnicalName, int aGridWith, int aGridHeight)
        {
            var basicTrait = CreateTraitOverride(aBase, TraitOverride.TraitLayers.BasicTrait, null, aStaticId);
            this.OverrideTraitDataValue<string>(basicTrait, "NameLId", aLId, true);
            this.OverrideTraitDataValue<string>(basicTrait, "TechnicalName", aDefaultTechnicalName, false);
            this.OverrideTraitDataValue<int>(basicTrait, "GridWidth", aGridWith, true);
            this.OverrideTraitDataValue<int>(basicTrait, "GridHeight", aGridHeight, false);

            if (aBase is NumberTraitValue)
            {
                // Number traits fix MinPrecision and MaxPrecision by making them not overridable.
                this.OverrideTraitData<bool>(basicTrait, "MinPrecision", TraitOverrideMetaData.MetaDataTypes.Overrideability, false);
                this.OverrideTraitData<bool>(basicTrait, "MaxPrecision", TraitOverrideMetaData.MetaDataTypes.Overrideability, false);
            }
            else if (aBase is ReferenceTraitValue && aBase is ReferenceStripTraitValue)
            {
                this.OverrideTraitData<bool>(basicTrait, "Value", TraitOverrideMetaData.MetaDataTypes.Overrideability, false);
            }

            mBasicTraits.Add(basicTrait);
            return basicTrait;
        }

        private TraitOverride CreateTraitOverride(TraitBase aBase, TraitOverride.TraitLayers aNewLayer, BusinessModel aParent)
        {
            return CreateTraitOverride(aBase, aNewLayer, aParent, 0);
        }

        /// <summary>
        /// A zero aStaticGuid keeps the id that ModelGenerator assigned. Any other value switches
        /// the trait to a static id.
        /// </summary>
        private TraitOverride CreateTraitOverride(TraitBase aBase, TraitOverride.TraitLayers aNewLayer, BusinessModel aParent, ulong aStaticGuid)
        {
            var traitOverride = ModelGenerator.Make<TraitOverride>(aParent);
            if (aStaticGuid != 0)
            {
                traitOverride.UseStaticId = true;
                traitOverride.Id = aStaticGuid;
            }

            traitOverride.DoInCustodianMode(trait => { trait.BaseTrait = new ModelReference<TraitBase>(aBase); });
            traitOverride.DoInCustodianMode(trait => { trait.TraitLayer = aNewLayer; });

            try
            {
                // The parent is attached only while the layer-specific overrides and seals are
                // applied, and the finally block always detaches it. The caller must still add the
                // trait to its real owner, as InheritFeatureTraits does.
                traitOverride.Parent = aParent;
                switch (aNewLayer)
                {
                    case TraitOverride.TraitLayers.ValueType:
                        // ValueType is not a valid layer for a trait override. Layers not listed
                        // here get no extra setup.
                        throw new InvalidOperationException();
                    case TraitOverride.TraitLayers.FeatureBlueprint:
                        this.OverrideTraitDataValue<TraitValue.LocalizationModes>(traitOverride, "NameLocalizationMode", TraitValue.LocalizationModes.Project, false);
                        SealFeatureTraitProperties(traitOverride);
                        break;
                    case TraitOverride.TraitLayers.ModelTemplate:
                        SealModelTemplateTraitProperties(traitOverride);
                        break;
                }
            }
            finally
            {
                traitOverride.Parent = null;
            }

            return traitOverride;
        }

        private TraitOverride.TraitLayers MapFeatureLayerToTraitLayer(FeatureOverride.FeatureLayers aFeatureLayer)
        {
            // The plain cast relies on each FeatureLayers value sharing its numeric value with the
            // matching TraitLayers member.
            return (TraitOverride.TraitLayers)aFeatureLayer;
        }

        /// <summary>
        /// Gives the feature one new override for each trait of its base feature. Each override
        /// sits on the layer that matches the feature's layer and is added to the feature's Traits
        /// in custodian mode.
        /// </summary>
        private void InheritFeatureTraits(FeatureOverride aFeature)
        {
            var newTraitLayer = MapFeatureLayerToTraitLayer(aFeature.FeatureLayer);
            foreach (var currTraitOverride in aFeature.BaseFeature.Model.Traits)
            {
                // Copies the loop variable into a local before the lambda captures it.
                var traitToInherit = currTraitOverride;
                aFeature.DoInCustodianMode(feature => { feature.Traits.Add(CreateTraitOverride(traitToInherit, newTraitLayer, feature)); });
            }
        }

        private TValueType OverrideTraitData<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TValueType aValue)
        {
            // Model-level overrides only ever target the Value property. The write is refused with
            // InvalidOperationException when that property is sealed for this model.
            if (!Instance.IsOverridingAllowed(aModel, aFeatureTrait, "Value"))
            {
                throw new InvalidOperationException();
            }

            return this.SetMetaData<TValueType>(aModel, aFeatureTrait, aValue);
        }

        private TValueType OverrideTraitData<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TValueType aValue)
        {
            // A sealed property throws before any metadata is touched.
            if (!Instance.IsOverridingAllowed(aTraitOverride, aPropertyName))
            {
                throw new InvalidOperationException(String.Format("Property {0} of trait {1} is sealed!", aPropertyName, aTraitOverride.DisplayName));
            }

            return this.SetMetaData<TValueType>(aTraitOverride, aPropertyName, aMetaDataType, aValue);
        }

        public class UpdateDecoratorsOrderPayload
        {
        }

        /// <summary>
        /// Holds the feature decorators that mirror a model's origin template. It is rebuilt by
        /// UpdateDecorators and disposes its decorators when it is itself disposed.
        /// </summary>
        private class DecoratorsCache : IDisposable
        {
            public ObservableList<FeatureOverride> Decorators
            {
                get;
                private set;
            }

            public ModelReference<DiagramItem> ModelRef
            {
                get;
                private set;
            }

            public int RefCount
            {
                get;
                set;
            }

            public DecoratorsCache(IModelWithFeatureStorage aModel)
            {
                Decorators = new ObservableList<FeatureOverride>();
                // The model must be a DiagramItem, or this cast throws.
                ModelRef = new ModelReference<DiagramItem>((DiagramItem)aModel);
                UpdateDecorators();
            }

            /// <summary>
            /// When a UI dispatcher exists and the caller is not on its thread, the rebuild is
            /// marshalled there and this call blocks until it finishes. Otherwise the rebuild runs
            /// on the current thread.
            /// </summary>
            public void UpdateDecorators()
            {
                var uiDispatcher = ApplicationManifest.GetUiDispatcher();
                if (uiDispatcher != null && !uiDispatcher.CheckAccess())
                {
                    uiDispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateDecoratorsInternal));
                }
                else
                {
                    UpdateDecoratorsInternal();
                }
            }

            /// <summary>
            /// Disposes the previous decorators and rebuilds them. Each template feature that is
            /// ready gets a FeatureOverrideDecorator under the shared decorators root, owned by the
            /// model. Each ready trait in that feature gets a TraitOverrideDecorator. The list
            /// stays empty when the model has no origin template.
            /// </summary>
            private void UpdateDecoratorsInternal()
            {
                var model = (IModelWithFeatureStorage)ModelRef.Model;
                Decorators.ClearAndDispose();
                var template = model.FeatureStorage.OriginTemplate.Model;
                if (template != null)
                {
                    foreach (var baseFeatureOverride in template.Features)
                    {
                        if (TraitManager.Instance.IsFeatureReady(baseFeatureOverride))
                        {
                            var currentFeatureOverride = baseFeatureOverride;
                            var newDecorator = ModelGenerator.Make<FeatureOverrideDecorator>(TraitManagerImpl.Instance.FeatureDecoratorsRoot);
                            newDecorator.DoInCustodianMode(d =>
                                                     {
                                                         d.Owner = new ModelReference<DiagramItem>((DiagramItem)model);
                                                         d.BaseFeature = new ModelReference<FeatureBase>(currentFeatureOverride);
                                                     });

                            foreach (var baseTraitOverride in baseFeatureOverride.Traits)
                            {
                                if (TraitManager.Instance.IsTraitReady(baseTraitOverride))
                                {
                                    var currentTraitOverride = baseTraitOverride;
                                    var traitDecorator = ModelGenerator.Make<TraitOverrideDecorator>(newDecorator);
                                    traitDecorator.DoInCustodianMode(td =>
                                                               {
                                                                   td.Parent = newDecorator;
                                                                   td.BaseTrait = new ModelReference<TraitBase>(currentTraitOverride);
                                                               });

                                    newDecorator.DoInCustodianMode(m => m.Traits.Add(traitDecorator));
                                }
                            }

                            Decorators.Add(newDecorator);
                        }
                    }
                }
            }

            public void Dispose()
            {
                Decorators.ClearAndDispose();
            }
        }
    }
}
