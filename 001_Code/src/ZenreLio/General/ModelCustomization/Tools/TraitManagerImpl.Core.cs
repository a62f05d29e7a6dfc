/*
 * Holds the process-wide trait manager and the core of its work. It reads, writes and seals trait
 * metadata across layers, keeps reference-counted caches of feature override decorators per
 * diagram item, and brings basic traits and feature storages in line after a load or a partition
 * claim. Initialize and Deinitialize keep a counter under a lock so nested starts share one
 * instance, and Instance creates that instance lazily. Model-changing writes go through DoAsOrder,
 * which wraps them in a transaction unless there is no target, custodians are disabled or a load
 * is running. After an executed order, any existing decorator caches are refreshed. Many public
 * overloads only normalize their arguments and forward to a few resolving helpers such as
 * GetResolvedMetaDataOrigin and OverrideTraitData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Commands;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Core part of the trait manager: the singleton, its state and the members of <see cref="TraitManager"/> the other parts do not declare.
    /// </summary>
    public sealed partial class TraitManagerImpl : TraitManager
    {
        #region Fields

        private const int ModelTemplates = CommonConsts.ReferencingContexts.ModelCustomization;
        private const int AllowedModelTemplatesMetaData = CommonConsts.ReferencingContexts.ModelCustomizationAllowedTypes;

        /// <summary>
        /// Guards sInstance and sInitializeCount. Instance, Initialize and Deinitialize all take
        /// this lock, so each one's check-and-update of the two fields runs as one step.
        /// </summary>
        private static readonly object sLock = new object();
        private static TraitManagerImpl sInstance;
        /// <summary>
        /// Number of outstanding starts, including the implicit one counted when Instance creates
        /// the object. Example: Initialize, Initialize, Deinitialize leaves 1 and keeps the
        /// instance. A second Deinitialize reaches 0 and releases it.
        /// </summary>
        private static int sInitializeCount;

        /// <summary>
        /// One shared payload object; CreateFeatureTrait attaches this same instance to every order
        /// it runs.
        /// </summary>
        private static readonly UpdateDecoratorsOrderPayload sUpdateDecoratorsOrderPayload = new UpdateDecoratorsOrderPayload();
        /// <summary>
        /// Per referencable type, the pseudo model template id derived from the kind string
        /// AllowAllModelTemplates. It is filled in the static constructor and is not written
        /// anywhere else in this part.
        /// </summary>
        private static readonly Dictionary<Type, ulong> sAllowAllModelTemplatesIdDict = new Dictionary<Type, ulong>();
        private static readonly Dictionary<Type, ulong> sAllowUnsetModelTemplatesIdDict = new Dictionary<Type, ulong>();
        /// <summary>
        /// Collects every id produced by CreatePseudoModelTemplateId, both kinds for each type, so
        /// set membership tells whether an id came from there.
        /// </summary>
        private static readonly HashSet<ulong> sPseudoModelTemplateIds = new HashSet<ulong>();
        /// <summary>
        /// Single-element constraint attribute arrays kept static so each use shares the same array
        /// instead of allocating one.
        /// </summary>
        private static readonly ModelDependencyConstraintAttributeBase[] sModelTypeConstraintAttribute = { new TraitModelDependencyTypeConstraintAttribute() };
        private static readonly ModelDependencyConstraintAttributeBase[] sAssetMimeTypeConstraintAttribute = { new TraitModelDependencyAssetMimeTypeConstraintAttribute() };
        private static readonly ModelDependencyConstraintAttributeBase[] sModelTemplateConstraintAttribute = { new TraitModelDependencyModelTemplateConstraintAttribute() };
        /// <summary>
        /// Property names that TurnFeatureTraitIntoTraitTemplate does not carry from a feature
        /// trait to the new template; that method also skips NameLocalizationMode separately.
        /// </summary>
        private static readonly HashSet<string> sTraitTemplateSkippedProperties = new HashSet<string> { "TechnicalName", "LocalizedName", "NameLId" };
        private static readonly List<string> sValuePropList = new List<string> { "Value" };
        private static readonly string[] sTraitPropertiesToEnsure = { "Value", "IsLocalized", "Definition" };

        /// <summary>
        /// The one active lock wrapper. LockTrait refuses to create a second while this is set, and
        /// CurrentlyLockedModel and CurrentlyEditedModel read through it.
        /// </summary>
        private ILockWrapper mCurrentLockWrapper;
        private EditModeSideStack mCurrentEditModeSideStack;
        private bool mIsOperatingOnMetaData;

        #endregion

        #region Singleton

        /// <summary>
        /// Runs once before the type is first used, so both pseudo ids exist for every referencable
        /// type before any instance is made.
        /// </summary>
        static TraitManagerImpl()
        {
            foreach (var type in CommonConsts.ReferencableTypes)
            {
                sAllowAllModelTemplatesIdDict[type] = CreatePseudoModelTemplateId("AllowAllModelTemplates", type);
                sAllowUnsetModelTemplatesIdDict[type] = CreatePseudoModelTemplateId("AllowUnsetModelTemplate", type);
            }
        }

        /// <summary>
        /// Private, so instances come only from Instance or Initialize. The handler is an instance
        /// method and not a lambda, so Deinitialize can unsubscribe the very same delegate.
        /// </summary>
        private TraitManagerImpl()
        {
            OrderManager.Instance.OnExecutedOrder += OnOrderExecuted;
        }

        /// <summary>Orders may change templates, features or traits (see <see cref="UpdateDecoratorsOrderPayload"/>): the requested decorators follow.</summary>
        private void OnOrderExecuted(CustodianModes aMode, IOrder aOrder)
        {
            // With no decorators requested, an executed order triggers no refresh at all.
            if (mFeatureDecorators.Count > 0)
            {
                UpdateFeatureOverrideDecorators();
            }
        }

        /// <summary>The trait manager; made on first use (counted as one <see cref="Initialize"/>) if nobody started it.</summary>
        public static new TraitManagerImpl Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so two threads cannot
                // both create an instance.
                lock (sLock)
                {
                    if (sInstance == null)
                    {
                        sInstance = new TraitManagerImpl();
                        // Counts this lazy creation as one start, so a single later Deinitialize
                        // can release it.
                        sInitializeCount = 1;
                    }
                    return sInstance;
                }
            }
        }

        /// <summary>Starts the trait manager; nested calls (converters) are counted.</summary>
        public static new void Initialize()
        {
            lock (sLock)
            {
                // Incremented even when the instance already exists, so each Initialize needs its
                // own matching Deinitialize.
                ++sInitializeCount;
                if (sInstance == null)
                {
                    sInstance = new TraitManagerImpl();
                }
            }
        }

        /// <summary>Ends the trait manager when the last <see cref="Initialize"/> is matched.</summary>
        public static new void Deinitialize()
        {
            // Captured under the lock but cleaned up after leaving it, so unsubscribing and
            // disposing caches run without holding sLock.
            TraitManagerImpl instance;
            lock (sLock)
            {
                // Returns while other starts remain. When the count is already 0 (a Deinitialize
                // with no matching start), the condition fails and the method falls through,
                // tearing down whatever instance exists.
                if (sInitializeCount > 0 && --sInitializeCount > 0)
                {
                    return;
                }
                instance = sInstance;
                sInstance = null;
            }
            if (instance != null)
            {
                OrderManager.Instance.OnExecutedOrder -= instance.OnOrderExecuted;
                // ToList copies the caches first, so the loop runs over a fixed list even if
                // disposal touches the dictionary.
                foreach (var cache in instance.mFeatureDecorators.Values.ToList())
                {
                    cache.Dispose();
                }
                // Empties the shared collections so anything still holding the old instance sees
                // no stale traits, caches or validators.
                instance.mFeatureDecorators.Clear();
                instance.mBasicTraits.Clear();
                instance.mBasicTraitReferences.Clear();
                instance.mTraitValidatorsCache.Clear();
            }
        }

        /// <summary>
        /// Derives an id that does not depend on the run. It hashes the UTF-8 bytes of kind, a
        /// colon and the type's full name with MD5, and the 16-byte digest becomes the Guid that
        /// InstanceIdManager.CreateFixedId turns into the id. The same pair gives the same id every
        /// time, and each id is also recorded in sPseudoModelTemplateIds.
        /// </summary>
        private static ulong CreatePseudoModelTemplateId(string aKind, Type aType)
        {
            using (var md5 = MD5.Create())
            {
                var id = InstanceIdManager.CreateFixedId(new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(aKind + ":" + aType.FullName))));
                sPseudoModelTemplateIds.Add(id);
                return id;
            }
        }

        internal FeatureOverrideDecoratorsRoot FeatureDecoratorsRoot
        {
            get { return mFeatureOverrideDecoratorsRoot; }
        }

        internal void RaiseOnEditModeChanged(ILockWrapper aLock)
        {
            // Copied to a local before the null check, so a handler removed between check and call
            // cannot cause a call on null.
            var handler = OnEditModeChanged;
            if (handler != null)
            {
                handler(new EditModeChangedEventArgs(aLock));
            }
        }

        /// <summary>
        /// Maps each validator type through LookupTraitValidator. ToList does the lookups once here
        /// instead of on every enumeration of the result.
        /// </summary>
        private IEnumerable<ITraitValidator> GetFinalValidators(List<TypeInfo> aValidatorTypes)
        {
            return aValidatorTypes.Select(LookupTraitValidator).ToList();
        }

        /// <summary>
        /// Resolves without a layer limit by passing TraitLayers.Invalid, the same value the
        /// unrestricted public overloads pass.
        /// </summary>
        private MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            return GetResolvedMetaDataOrigin<TReturnType>(aTraitObject, aPropertyName, aMetaDataType, TraitOverride.TraitLayers.Invalid);
        }

        private MetaDataOrigin<TReturnType> GetResolvedMetaDataOrigin<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            return GetResolvedMetaDataOrigin<TReturnType>(aModel, aFeatureTrait, TraitOverride.TraitLayers.Invalid);
        }

        /// <summary>Runs the action as an undoable trait manager order, or directly while loading or without custodians.</summary>
        private static void DoAsOrder(BusinessModel aTarget, string aOrderLId, Action aAction)
        {
            // A null target also runs directly. Callers that pass Parent as BusinessModel
            // therefore run their change without a transaction when the parent is not a
            // BusinessModel.
            if (aTarget == null || Custodians.Instance.GlobalMode == CustodianModes.Disabled || Custodians.Instance.InLoading)
            {
                aAction();
            }
            else
            {
                TraitManagerWrappingOrderTransaction.Do(aTarget, aOrderLId, aAction);
            }
        }

        #endregion

        #region State

        public override ILockWrapper CurrentObjectLock
        {
            get { return mCurrentLockWrapper; }
        }

        /// <summary>
        /// Null while nothing is locked, as is CurrentlyEditedModel.
        /// </summary>
        public override BusinessModel CurrentlyLockedModel
        {
            get { return mCurrentLockWrapper != null ? mCurrentLockWrapper.LockedBusinessModel : null; }
        }

        public override BusinessModel CurrentlyEditedModel
        {
            get { return mCurrentLockWrapper != null ? mCurrentLockWrapper.EditedBusinessModel : null; }
        }

        public override event EditModeChangedEventHandler OnEditModeChanged;

        /// <summary>
        /// Live list of references to the basic traits. EnsureBasicTrait appends to it and
        /// Deinitialize clears it.
        /// </summary>
        public override ObservableList<ModelReference<TraitOverride>> BasicTraitsReferences
        {
            get { return mBasicTraitReferences; }
        }

        #endregion

        #region Lifecycle

        /// <summary>Creates the basic traits once (fixed ids) and brings every feature storage in line with its template.</summary>
        public override bool PostLoadHandling()
        {
            var changed = false;
            // Each call passes the value type id, a factory for a fresh value, the fixed basic
            // trait id, its caption id, the default technical name and a grid width and height.
            // The text and script sizes share one value type and differ in id, name and grid size
            // (small 2 by 2, medium 3 by 4, large 6 by 6). Because |= is used instead of ||, every
            // call runs even after an earlier one reports a change.
            changed |= EnsureBasicTrait(NumberTraitValue.sId, () => new NumberTraitValue(), BasicTraitIds.sNumberBasicTraitId, LIds.ZenreLio.General.ModelCustomization.NumberBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cNumberTrait, 2, 2);
            changed |= EnsureBasicTrait(TextTraitValue.sId, () => new TextTraitValue(), BasicTraitIds.sSmallTextBasicTraitId, LIds.ZenreLio.General.ModelCustomization.SmallTextBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cSmallTextTrait, 2, 2);
            changed |= EnsureBasicTrait(TextTraitValue.sId, () => new TextTraitValue(), BasicTraitIds.sMediumTextBasicTraitId, LIds.ZenreLio.General.ModelCustomization.MediumTextBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cMediumTextTrait, 3, 4);
            changed |= EnsureBasicTrait(TextTraitValue.sId, () => new TextTraitValue(), BasicTraitIds.sLargeTextBasicTraitId, LIds.ZenreLio.General.ModelCustomization.LargeTextBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cLargeTextTrait, 6, 6);
            changed |= EnsureBasicTrait(BooleanTraitValue.sId, () => new BooleanTraitValue(), BasicTraitIds.sBooleanBasicTraitId, LIds.ZenreLio.General.ModelCustomization.BooleanBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cBooleanTrait, 2, 2);
            changed |= EnsureBasicTrait(EnumTraitValue.sId, () => new EnumTraitValue(), BasicTraitIds.sEnumBasicTraitId, LIds.ZenreLio.General.ModelCustomization.EnumBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cEnumTrait, 2, 2);
            changed |= EnsureBasicTrait(ReferenceSlotTraitValue.sId, () => new ReferenceSlotTraitValue(), BasicTraitIds.sReferenceSlotBasicTraitId, LIds.ZenreLio.General.ModelCustomization.ReferenceSlotBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cReferenceSlotTrait, 2, 2);
            changed |= EnsureBasicTrait(ReferenceStripTraitValue.sId, () => new ReferenceStripTraitValue(), BasicTraitIds.sReferenceStripBasicTraitId, LIds.ZenreLio.General.ModelCustomization.ReferenceStripBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cReferenceStripTrait, 3, 4);
            changed |= EnsureBasicTrait(QueryReferenceStripTraitValue.sId, () => new QueryReferenceStripTraitValue(), BasicTraitIds.sQueryReferenceStripBasicTraitId, LIds.ZenreLio.General.ModelCustomization.QueryReferenceStripBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cQueryReferenceStripTrait, 3, 4);
            changed |= EnsureBasicTrait(ScriptTraitValue.sId, () => new ScriptTraitValue(), BasicTraitIds.sSmallScriptBasicTraitId, LIds.ZenreLio.General.ModelCustomization.SmallScriptBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cSmallScriptTrait, 2, 2);
            changed |= EnsureBasicTrait(ScriptTraitValue.sId, () => new ScriptTraitValue(), BasicTraitIds.sMediumScriptBasicTraitId, LIds.ZenreLio.General.ModelCustomization.MediumScriptBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cMediumScriptTrait, 3, 4);
            changed |= EnsureBasicTrait(ScriptTraitValue.sId, () => new ScriptTraitValue(), BasicTraitIds.sLargeScriptBasicTraitId, LIds.ZenreLio.General.ModelCustomization.LargeScriptBasicTrait._Self_.Caption, BasicTraitDefaultTechnicalNames.cLargeScriptTrait, 6, 6);

            // Snapshots the storages so the loop iterates a fixed list while SyncToCmtData runs.
            foreach (var storage in ModelRepository.Instance.GetModels<FeatureStorage>().ToList())
            {
                changed |= SyncToCmtData(storage);
            }
            // True if any basic trait had to be created or any storage sync reported a change.
            return changed;
        }

        /// <summary>Brings the feature storages of a claimed partition in line with their templates.</summary>
        public override bool PostClaimHandling(ProjPartitionModel aPartition)
        {
            var changed = false;
            // Matches storages by partition id, so storages of other partitions are not synced.
            foreach (var storage in ModelRepository.Instance.GetModels<FeatureStorage>().Where(s => s.ProjectPartition.Id == aPartition.Id).ToList())
            {
                changed |= SyncToCmtData(storage);
            }
            return changed;
        }

        /// <summary>
        /// Returns true only when the basic trait was missing and had to be made. The value model
        /// is looked up by aValueId first, so several basic traits of one value type reuse the
        /// value already in the repository, and the factory runs only when none is found. An
        /// existing trait is added to mBasicTraits if it is not yet there.
        /// </summary>
        private bool EnsureBasicTrait(ulong aValueId, Func<TraitValue> aValueCreator, ulong aBasicTraitId, string aLId, string aTechnicalName, int aGridWidth, int aGridHeight)
        {
            var basicTrait = ModelRepository.Instance.GetModel<TraitOverride>(aBasicTraitId);
            var created = basicTrait == null;
            if (created)
            {
                var traitValue = ModelRepository.Instance.GetModel<TraitValue>(aValueId) ?? aValueCreator();
                basicTrait = CreateBasicTrait(traitValue, aBasicTraitId, aLId, aTechnicalName, aGridWidth, aGridHeight);
            }
            else if (!mBasicTraits.Contains(basicTrait))
            {
                mBasicTraits.Add(basicTrait);
            }

            var reference = new ModelReference<TraitOverride>(basicTrait);
            // Guarded by Contains, so a reference equal to one already present is not appended
            // again on later runs.
            if (!mBasicTraitReferences.Contains(reference))
            {
                mBasicTraitReferences.Add(reference);
            }
            return created;
        }

        #endregion

        #region Decorators

        /// <summary>
        /// Caches are keyed per diagram item and counted. Each request adds one to RefCount, each
        /// ReleaseFeatureOverrideDecorators takes one away, and the cache is disposed at zero.
        /// Example: two views request the same item and RefCount becomes 2; the first release
        /// leaves 1 and keeps the list, and the second disposes it. A model that is not a
        /// DiagramItem makes the cast throw.
        /// </summary>
        public override ObservableList<FeatureOverride> RequestFeatureOverrideDecorators(IModelWithFeatureStorage aModel)
        {
            var key = new ModelReference<DiagramItem>((DiagramItem)aModel);
            DecoratorsCache cache;
            if (!mFeatureDecorators.TryGetValue(key, out cache))
            {
                cache = new DecoratorsCache(aModel);
                mFeatureDecorators[key] = cache;
            }
            cache.RefCount++;
            return cache.Decorators;
        }

        /// <summary>
        /// Looks the cache up without creating or counting it, and returns null when nobody has
        /// requested decorators for the model.
        /// </summary>
        public override ObservableList<FeatureOverride> TryGetFeatureOverrideDecorators(IModelWithFeatureStorage aModel)
        {
            DecoratorsCache cache;
            return mFeatureDecorators.TryGetValue(new ModelReference<DiagramItem>((DiagramItem)aModel), out cache) ? cache.Decorators : null;
        }

        /// <summary>
        /// Scans the cached decorator lists only, so it finds decorators just for models whose
        /// decorators are currently requested.
        /// </summary>
        public override List<TraitOverrideDecorator> GetReferencingDecoratorsForTraitOverride(TraitOverride aSearchTraitOverride)
        {
            return mFeatureDecorators.Values
                .SelectMany(cache => cache.Decorators)
                .SelectMany(feature => feature.Traits.OfType<TraitOverrideDecorator>())
                .Where(decorator => decorator.BaseTrait.Id == aSearchTraitOverride.Id)
                .ToList();
        }

        public override void UpdateFeatureOverrideDecorators(IModelWithFeatureStorage aModel)
        {
            DecoratorsCache cache;
            if (mFeatureDecorators.TryGetValue(new ModelReference<DiagramItem>((DiagramItem)aModel), out cache))
            {
                cache.UpdateDecorators();
            }
        }

        /// <summary>
        /// Iterates a copy of the caches and skips those whose model reference no longer resolves
        /// to a model.
        /// </summary>
        public override void UpdateFeatureOverrideDecorators()
        {
            foreach (var cache in mFeatureDecorators.Values.ToList())
            {
                if (cache.ModelRef.Model != null)
                {
                    cache.UpdateDecorators();
                }
            }
        }

        /// <summary>
        /// Removes and disposes the cache whatever its RefCount, unlike
        /// ReleaseFeatureOverrideDecorators, so lists handed out earlier belong to a disposed
        /// cache.
        /// </summary>
        public override void ReleaseFeatureOverrideDecoratorWithModel(IModelWithFeatureStorage aModel)
        {
            var key = new ModelReference<DiagramItem>((DiagramItem)aModel);
            DecoratorsCache cache;
            if (mFeatureDecorators.TryGetValue(key, out cache))
            {
                mFeatureDecorators.Remove(key);
                cache.Dispose();
            }
        }

        public override void ReleaseFeatureOverrideDecorators(IModelWithFeatureStorage aModel)
        {
            var key = new ModelReference<DiagramItem>((DiagramItem)aModel);
            DecoratorsCache cache;
            // Decrements before comparing, and the cache is removed and disposed once the count
            // reaches zero or below.
            if (mFeatureDecorators.TryGetValue(key, out cache) && --cache.RefCount <= 0)
            {
                mFeatureDecorators.Remove(key);
                cache.Dispose();
            }
        }

        #endregion

        #region Structure

        /// <summary>
        /// Follows BaseTrait links down through the overrides; the trait is ready when the chain
        /// ends in a TraitValue. A link whose Model is null ends the loop with null and gives
        /// false. Example: a feature trait deriving from a basic trait that derives from a
        /// NumberTraitValue gives true.
        /// </summary>
        public override bool IsTraitReady(TraitBase aTraitObject)
        {
            var current = aTraitObject;
            while (current is TraitOverride)
            {
                current = ((TraitOverride)current).BaseTrait.Model;
            }
            return current is TraitValue;
        }

        public override bool IsFeatureReady(FeatureBase aFeature)
        {
            // Ready means the BaseFeature chain reaches a FeatureBlueprint.
            return aFeature != null && GetHomeFeature(aFeature) != null;
        }

        /// <summary>
        /// Walks from the given type through its base types while they are still TraitTemplate
        /// types, and overwrites the result at each match with ITraitTemplateCategory. The topmost
        /// matching ancestor therefore wins. Example: for C deriving from B deriving from
        /// TraitTemplate, where B implements the interface, both C and B match and B is returned.
        /// If no type in the chain implements the interface, the result is null.
        /// </summary>
        public override Type GetTraitTemplateCategoryType(Type aTraitTemplateType)
        {
            Type category = null;
            for (var type = aTraitTemplateType; type != null && typeof(TraitTemplate).IsAssignableFrom(type); type = type.BaseType)
            {
                if (typeof(ITraitTemplateCategory).IsAssignableFrom(type))
                {
                    category = type;
                }
            }
            return category;
        }

        /// <summary>
        /// Picks siblings by where the trait lives. Templates are compared with all templates of
        /// their runtime type, feature traits with the other traits of their feature, basic traits
        /// with the basic trait list, and any other trait with just itself.
        /// </summary>
        public override IEnumerable<TraitOverride> GetSiblingsCollection(TraitOverride aTraitOverride)
        {
            var template = aTraitOverride as TraitTemplate;
            if (template != null)
            {
                return GetSiblingsCollection<TraitOverride>(template, template.GetType());
            }
            var feature = aTraitOverride.Parent as FeatureBase;
            if (feature != null)
            {
                return feature.Traits;
            }
            return aTraitOverride.TraitLayer == TraitOverride.TraitLayers.BasicTrait ? mBasicTraits : new List<TraitOverride> { aTraitOverride };
        }

        public override IEnumerable<T> GetSiblingsCollection<T>(TraitTemplate aTraitTemplate)
        {
            return GetSiblingsCollection<T>(aTraitTemplate, aTraitTemplate.GetType());
        }

        /// <summary>The property names of the trait's value type, without those every trait object has, the validator lists and transient ones.</summary>
        public override List<string> GetTraitPropertyNames(TraitBase aTraitObject)
        {
            var traitValue = GetOriginTraitValue(aTraitObject);
            // Except also removes duplicate names. A name with no reflected property is kept,
            // because only a property that is found can carry the transient attribute.
            return traitValue.TypeInfo.PropertyNames.Except(mTraitBasePropertyNames)
                .Where(name => name != "PropertyValidatorTypes" && name != "ValidatorTypes")
                .Where(name =>
                {
                    var property = traitValue.GetType().GetProperty(name);
                    return property == null || !Attribute.IsDefined(property, typeof(TransientModelPropertyAttribute));
                })
                .ToList();
        }

        public override TraitTemplatesTypedFolder GetTraitTemplateTypedRootFolder(ITraitTemplatesTypedFolder aTraitTemplateFolder)
        {
            // Climbs Parent links until a TraitTemplatesTypedFolder is found, which can be the
            // folder itself. The result is null if the start is not a HierarchicalModel or the top
            // is reached first.
            var current = aTraitTemplateFolder as HierarchicalModel;
            while (current != null && !(current is TraitTemplatesTypedFolder))
            {
                current = current.Parent;
            }
            return current as TraitTemplatesTypedFolder;
        }

        public override IEnumerable<Type> GetAllowedChildrenTypes(ITraitTemplatesTypedFolder aTraitTemplateFolder)
        {
            var root = GetTraitTemplateTypedRootFolder(aTraitTemplateFolder);
            // User folders are allowed in any folder. The root's trait types are added only when a
            // typed root exists, so a folder outside any typed root allows just user folders.
            var result = new List<Type> { typeof(TraitTemplatesTypedUserFolder) };
            if (root != null)
            {
                result.AddRange(root.TraitTypes.Select(type => type.DotNetType));
            }
            return result;
        }

        public override HashSet<TraitOverride> GetReferencingTraits(TraitOverride aTraitOverride)
        {
            // Asks the project-scope referencing cache which models refer to the trait, then keeps
            // only trait overrides whose BaseTrait is exactly this trait; other referencing models
            // are dropped.
            return new HashSet<TraitOverride>(ReferencingCacheManager.GetReferencingModelGuids(aTraitOverride, CacheAccessScope.Project)
                .Select(id => ModelRepository.Instance.GetModel<TraitOverride>(id))
                .Where(trait => trait != null && trait.BaseTrait.Id == aTraitOverride.Id));
        }

        public override HashSet<FeatureBase> GetReferencingFeatures(TraitOverride aTraitOverride)
        {
            // The HashSet collapses a feature that holds several traits deriving from the same
            // trait into one entry.
            return new HashSet<FeatureBase>(GetReferencingTraits(aTraitOverride).Select(trait => trait.Parent as FeatureBase).Where(feature => feature != null));
        }

        public override HashSet<FeatureOverride> GetReferencingFeatureOverrides(FeatureBase aFeatureBlueprint)
        {
            // Keeps only the feature overrides whose BaseFeature is exactly this feature, out of
            // all models the cache reports as referencing it.
            return new HashSet<FeatureOverride>(ReferencingCacheManager.GetReferencingModelGuids(aFeatureBlueprint, CacheAccessScope.Project)
                .Select(id => ModelRepository.Instance.GetModel<FeatureOverride>(id))
                .Where(feature => feature != null && feature.BaseFeature.Id == aFeatureBlueprint.Id));
        }

        public override HashSet<ModelTemplate> GetReferencingModelTemplates(FeatureBlueprint aFeatureBlueprint)
        {
            return new HashSet<ModelTemplate>(GetReferencingFeatureOverrides(aFeatureBlueprint).Select(feature => feature.Parent as ModelTemplate).Where(template => template != null));
        }

        public override bool IsInplaceTrait(TraitBase aTraitObject)
        {
            // A trait that is not a TraitOverride, has no home feature trait or whose home sits
            // outside a FeatureBlueprint gives false.
            var trait = aTraitObject as TraitOverride;
            var home = trait != null ? GetHomeFeatureTrait(trait) : null;
            var feature = home != null ? home.Parent as FeatureBlueprint : null;
            return feature != null && feature.FeatureType == FeatureBlueprint.FeatureTypes.Virtual;
        }

        #endregion

        #region Trait Templates

        public override bool IsTraitTemplateNameFeasible(TraitOverride aTraitOverride, string aUserChoice, out string aUniqueSuggestion)
        {
            ulong folderId;
            Type templateType;
            GetTraitTemplateCreationInfo(aTraitOverride, out folderId, out templateType);
            // Trims the user's choice and compares it, ignoring case, with the display names of
            // all templates of the same category type. The suggestion is built from the choice, or
            // from the trait's display name when the trimmed choice is empty. Returns false when
            // the basic trait has no template type, the trimmed name is empty or a sibling already
            // uses it. Example: the choice " Width " with an existing template named "width" gives
            // false and a generated unique name as suggestion.
            var name = (aUserChoice ?? string.Empty).Trim();
            var siblings = templateType != null
                ? ModelRepository.Instance.GetModels<TraitTemplate>(GetTraitTemplateCategoryType(templateType)).ToList()
                : new List<TraitTemplate>();
            aUniqueSuggestion = CustodianHelpers.GenerateUniqueName(name.Length > 0 ? name : aTraitOverride.DisplayName, null, siblings, template => template.DisplayName, true);
            return templateType != null && name.Length > 0 && !siblings.Any(template => string.Equals(template.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        }

        public override void GetTraitTemplateCreationInfo(TraitOverride aTraitOverride, out ulong aFolderId, out Type aTraitTemplateType)
        {
            aFolderId = 0;
            aTraitTemplateType = null;
            // Resolves the trait down to its basic-trait ancestor and looks that trait's id up in
            // the fixed table. Without a match both outputs keep their initial 0 and null.
            var basicTrait = GetAncestor(aTraitOverride, TraitOverride.TraitLayers.BasicTrait);
            Tuple<Type, ulong> info;
            if (basicTrait != null && GetTraitTemplateCreationInfos().TryGetValue(basicTrait.Trait.Id, out info))
            {
                aTraitTemplateType = info.Item1;
                aFolderId = info.Item2;
            }
        }

        /// <summary>
        /// Maps each basic trait id to the template type it produces and the id of the typed folder
        /// new templates go to by default. The text and script sizes map to separate template types
        /// that share one folder, and the three reference kinds share the reference folder. A new
        /// dictionary is built on each call.
        /// </summary>
        private static Dictionary<ulong, Tuple<Type, ulong>> GetTraitTemplateCreationInfos()
        {
            return new Dictionary<ulong, Tuple<Type, ulong>>
            {
                { BasicTraitIds.sNumberBasicTraitId, Tuple.Create(typeof(NumberTraitTemplate), TraitTemplatesTypedFolder.sIdNumberTraits) },
                { BasicTraitIds.sBooleanBasicTraitId, Tuple.Create(typeof(BooleanTraitTemplate), TraitTemplatesTypedFolder.sIdBooleanTraits) },
                { BasicTraitIds.sSmallTextBasicTraitId, Tuple.Create(typeof(ShortTextTraitTemplate), TraitTemplatesTypedFolder.sIdTextTraits) },
                { BasicTraitIds.sMediumTextBasicTraitId, Tuple.Create(typeof(MediumTextTraitTemplate), TraitTemplatesTypedFolder.sIdTextTraits) },
                { BasicTraitIds.sLargeTextBasicTraitId, Tuple.Create(typeof(LargeTextTraitTemplate), TraitTemplatesTypedFolder.sIdTextTraits) },
                { BasicTraitIds.sEnumBasicTraitId, Tuple.Create(typeof(EnumTraitTemplate), TraitTemplatesTypedFolder.sIdEnumTraits) },
                { BasicTraitIds.sReferenceSlotBasicTraitId, Tuple.Create(typeof(ReferenceSlotTraitTemplate), TraitTemplatesTypedFolder.sIdReferenceTraits) },
                { BasicTraitIds.sReferenceStripBasicTraitId, Tuple.Create(typeof(ReferenceStripTraitTemplate), TraitTemplatesTypedFolder.sIdReferenceTraits) },
                { BasicTraitIds.sQueryReferenceStripBasicTraitId, Tuple.Create(typeof(QueryReferenceStripTraitTemplate), TraitTemplatesTypedFolder.sIdReferenceTraits) },
                { BasicTraitIds.sSmallScriptBasicTraitId, Tuple.Create(typeof(ShortScriptTraitTemplate), TraitTemplatesTypedFolder.sIdScriptTraits) },
                { BasicTraitIds.sMediumScriptBasicTraitId, Tuple.Create(typeof(MediumScriptTraitTemplate), TraitTemplatesTypedFolder.sIdScriptTraits) },
                { BasicTraitIds.sLargeScriptBasicTraitId, Tuple.Create(typeof(LargeScriptTraitTemplate), TraitTemplatesTypedFolder.sIdScriptTraits) },
            };
        }

        /// <summary>Makes a trait template from a feature trait's own values and lets the feature trait derive from it.</summary>
        public override TraitTemplate TurnFeatureTraitIntoTraitTemplate(TraitOverride aTraitOverride, string aDisplayName, ITraitTemplatesTypedFolder aTargetFolder)
        {
            ulong folderId;
            Type templateType;
            GetTraitTemplateCreationInfo(aTraitOverride, out folderId, out templateType);
            if (templateType == null)
            {
                throw new ArgumentException(string.Format("Trait {0} cannot be turned into a trait template!", aTraitOverride.DisplayName));
            }
            // An explicit target folder wins; otherwise the default folder from the table is
            // looked up by its id.
            var folder = (HierarchicalModel)aTargetFolder ?? ModelRepository.Instance.GetModel<HierarchicalModel>(folderId);
            // The new template derives from the same basic trait as the feature trait. After the
            // rebasing below it sits between that basic trait and the feature trait.
            var basicTrait = (TraitOverride)GetAncestor(aTraitOverride, TraitOverride.TraitLayers.BasicTrait).Trait;

            TraitTemplate template = null;
            // With custodians active, the template creation, the moved values and the rebasing
            // form one order.
            DoAsOrder(aTraitOverride, "Elravo.ModelsEx.Orders.ModelCustomization.OverrideTraitValue.Caption", () =>
            {
                // Created by reflection from the mapped type, which therefore needs a public
                // parameterless constructor.
                template = (TraitTemplate)Activator.CreateInstance(templateType);
                template.DoInCustodianMode(mdl => mdl.BaseTrait = new ModelReference<TraitBase>(basicTrait));
                template.DisplayName = aDisplayName;
                folder.Children.Add(template);
                Custodians.Instance.ActivateModel(template);

                // carry the feature trait's own values over to the template
                foreach (var metaData in aTraitOverride.MetaDatas.Values.ToList())
                {
                    object value;
                    var propertyName = metaData.PropertyName;
                    // Skips the name properties, NameLocalizationMode, metadata entries that hold
                    // no Value and properties the template may not override.
                    if (sTraitTemplateSkippedProperties.Contains(propertyName) || propertyName == "NameLocalizationMode"
                        || !metaData.MetaData.TryGetValue(TraitOverrideMetaData.MetaDataTypes.Value, out value) || !IsOverridingAllowed(template, propertyName))
                    {
                        continue;
                    }
                    var model = value as BusinessModel;
                    // BusinessModel values are duplicated through a snapshot, so the template gets
                    // its own model instead of sharing the one the feature trait holds. Other
                    // values are passed as they are.
                    var copy = model != null ? SnapshotHelper.CreateOdtFromSnapshot<BaseModel>(SnapshotHelper.SnapshotOdt(model, true), null, true) : value;
                    SetMetaData(template, propertyName, TraitOverrideMetaData.MetaDataTypes.Value, copy);
                    // The value is then cleared on the feature trait, so after rebasing it reads
                    // the value from the template instead of shadowing it.
                    ClearAndOperateOnMetaData(aTraitOverride, propertyName, TraitOverrideMetaData.MetaDataTypes.Value, null, null);
                }
                aTraitOverride.DoInCustodianMode(mdl => mdl.BaseTrait = new ModelReference<TraitBase>(template));
                RaiseChainedTraitPropertyChanged(aTraitOverride, string.Empty, TraitOverrideMetaData.MetaDataTypes.Value);
            });
            return template;
        }

        public override TraitWrapperLock LockTrait(TraitTemplate aTraitTemplate)
        {
            // Allows one lock at a time: it throws if another wrapper is current, and it throws if
            // the template was not acquired in the LockManager first.
            if (mCurrentLockWrapper != null)
            {
                throw new InvalidOperationException("Some object is already locked!");
            }
            if (!LockManager.Instance.IsAcquired(aTraitTemplate))
            {
                throw new BusinessModelNotAquiredException(aTraitTemplate);
            }
            var result = new TraitWrapperLock(aTraitTemplate);
            mCurrentLockWrapper = result;
            return result;
        }

        /// <summary>A new trait template derives from the basic trait of its kind; an enum template owns its definition.</summary>
        public override void InitTraitTemplate(TraitTemplate aTraitTemplate)
        {
            // Only a template without a base gets one. The table is searched for the entry whose
            // template type equals the template's exact runtime type, and its key is the basic
            // trait id to use.
            if (aTraitTemplate.BaseTrait.Model == null)
            {
                var basicTraitId = GetTraitTemplateCreationInfos().Where(pair => pair.Value.Item1 == aTraitTemplate.GetType()).Select(pair => pair.Key).FirstOrDefault();
                var basicTrait = ModelRepository.Instance.GetModel<TraitOverride>(basicTraitId);
                // When no basic trait is found, Verify is given the message and the method stops
                // before setting a base or creating a definition.
                if (!DebugUtils.Verify(basicTrait != null, "No basic trait for trait template type " + aTraitTemplate.GetType().Name))
                {
                    return;
                }
                aTraitTemplate.DoInCustodianMode(mdl => mdl.BaseTrait = new ModelReference<TraitBase>(basicTrait));
            }
            // An enum template gets its own Definition override at once (empty init action, not
            // sealed), provided Definition may still be overridden at this layer.
            if (GetOriginTraitValue(aTraitTemplate) is EnumTraitValue && IsOverridingAllowed(aTraitTemplate, "Definition"))
            {
                GetOrOverrideTraitDataValue<EnumTraitValueDefinition>(aTraitTemplate, "Definition", (definition, metaDataParent) => { }, false);
            }
        }

        public override void SealTraitTemplateProperties(TraitTemplate aTraitTemplate)
        {
            // Does nothing for a template whose chain does not yet end in a trait value.
            if (IsTraitReady(aTraitTemplate))
            {
                SealTraitPropertiesForFeatureTraitsAndTraitTemplates(aTraitTemplate);
            }
        }

        #endregion

        #region Reading Metadata

        public override bool TryToGetResolvedUserMetaData<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, ref TReturnType aResult)
        {
            // The User overloads pass TraitLayers.BasicTrait as the layer limit, whereas the plain
            // overloads pass Invalid.
            return TryToGetResolvedMetaData(aModel, aFeatureTrait, TraitOverride.TraitLayers.BasicTrait, ref aResult);
        }

        public override bool TryToGetResolvedUserMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, ref TReturnType aResult)
        {
            return TryToGetResolvedMetaData(aTraitObject, aPropertyName, aMetaPropertyType, TraitOverride.TraitLayers.BasicTrait, ref aResult);
        }

        public override bool TryToGetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit, ref TReturnType aResult)
        {
            // A null origin means nothing resolved. aResult is then left untouched, so the
            // caller's initial value serves as the default.
            var origin = GetResolvedMetaDataOrigin<TReturnType>(aModel, aFeatureTrait, aLayerLimit);
            if (origin == null)
            {
                return false;
            }
            aResult = origin.Value;
            return true;
        }

        public override bool TryToGetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, TraitOverride.TraitLayers aLayerLimit, ref TReturnType aResult)
        {
            var origin = GetResolvedMetaDataOrigin<TReturnType>(aTraitObject, aPropertyName, aMetaPropertyType, aLayerLimit);
            if (origin == null)
            {
                return false;
            }
            aResult = origin.Value;
            return true;
        }

        public override TReturnType GetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TraitOverride.TraitLayers aLayerLimit)
        {
            // Throwing counterpart of TryToGetResolvedMetaData: a missing origin raises
            // TraitMetaDataMissingException with the model, the feature trait and the limit.
            var origin = GetResolvedMetaDataOrigin<TReturnType>(aModel, aFeatureTrait, aLayerLimit);
            if (origin == null)
            {
                throw new TraitMetaDataMissingException(aModel, aFeatureTrait.Model, aLayerLimit);
            }
            return origin.Value;
        }

        public override TReturnType GetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType, TraitOverride.TraitLayers aLayerLimit)
        {
            var origin = GetResolvedMetaDataOrigin<TReturnType>(aTraitObject, aPropertyName, aMetaPropertyType, aLayerLimit);
            if (origin == null)
            {
                throw new TraitMetaDataMissingException(aTraitObject, aPropertyName, aMetaPropertyType, aLayerLimit);
            }
            return origin.Value;
        }

        public override TReturnType GetResolvedMetaData<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            return GetResolvedMetaData<TReturnType>(aModel, aFeatureTrait, TraitOverride.TraitLayers.Invalid);
        }

        public override TReturnType GetResolvedMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType)
        {
            return GetResolvedMetaData<TReturnType>(aTraitObject, aPropertyName, aMetaPropertyType, TraitOverride.TraitLayers.Invalid);
        }

        public override TReturnType GetResolvedUserMetaData<TReturnType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            return GetResolvedMetaData<TReturnType>(aModel, aFeatureTrait, TraitOverride.TraitLayers.BasicTrait);
        }

        public override TReturnType GetResolvedUserMetaData<TReturnType>(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyType)
        {
            return GetResolvedMetaData<TReturnType>(aTraitObject, aPropertyName, aMetaPropertyType, TraitOverride.TraitLayers.BasicTrait);
        }

        public override bool IsMetaDataOrigin(TraitOverride aTrait, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            // True only when the origin's IsCurrentTraitOrigin flag says the value is stored on
            // this trait itself, not inherited from a layer below.
            var origin = GetResolvedMetaDataOrigin<object>(aTrait, aPropertyName, aMetaDataType);
            return origin != null && origin.IsCurrentTraitOrigin;
        }

        public override EnumTraitValueEntry GetEnumValueEntry(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            // The model's value is read as an int index and looked up in the model template's
            // trait when the model has one, else in the feature trait itself. If no index
            // resolves, the result is null.
            var index = 0;
            if (!TryToGetResolvedMetaData(aModel, aFeatureTrait, TraitOverride.TraitLayers.Invalid, ref index))
            {
                return null;
            }
            return GetEnumValueEntry(GetModelTemplateTrait(aModel, aFeatureTrait.Model) ?? aFeatureTrait.Model, index);
        }

        public override EnumTraitValueEntry GetEnumValueEntry(TraitBase aTraitValue)
        {
            return GetEnumValueEntry(aTraitValue, null);
        }

        /// <summary>The entry of the trait's enum definition whose internal index is the given one, or the trait's value.</summary>
        public override EnumTraitValueEntry GetEnumValueEntry(TraitBase aTraitValue, int? aIndex)
        {
            // An explicit index wins; otherwise the trait's own resolved Value supplies it.
            // Entries are matched by InternalIndex, not by list position. Example: entries with
            // InternalIndex 0, 3 and 7 and index 3 give the second entry, while index 1 gives
            // null.
            var index = 0;
            if (aIndex.HasValue)
            {
                index = aIndex.Value;
            }
            else if (!TryToGetResolvedMetaData(aTraitValue, "Value", TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref index))
            {
                return null;
            }
            EnumTraitValueDefinition definition = null;
            if (!TryToGetResolvedMetaData(aTraitValue, "Definition", TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref definition) || definition == null)
            {
                return null;
            }
            return definition.Entries.FirstOrDefault(entry => entry.InternalIndex == index);
        }

        #endregion

        #region Text Values

        public override string GetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, bool aIsLocalized)
        {
            ElravoMultiLanguageText text = null;
            // The resolve result is ignored: an unresolved text stays null and GetText turns it
            // into an empty string.
            TryToGetResolvedMetaData(aModel, aFeatureTrait, TraitOverride.TraitLayers.Invalid, ref text);
            return GetText(text, aIsLocalized);
        }

        public override string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName, bool aIsLocalized)
        {
            ElravoMultiLanguageText text = null;
            TryToGetResolvedMetaData(aTraitObject, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref text);
            return GetText(text, aIsLocalized);
        }

        public override string GetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            ElravoMultiLanguageText text = null;
            TryToGetResolvedMetaData(aModel, aFeatureTrait, TraitOverride.TraitLayers.Invalid, ref text);
            // Without a flag, the text's own localized state decides which language is read.
            return GetText(text, text != null && LocalizationHelper.Instance.GetIsLocalized(text));
        }

        public override string GetTextTraitValue(TraitBase aTraitObject, string aPropertyName)
        {
            ElravoMultiLanguageText text = null;
            TryToGetResolvedMetaData(aTraitObject, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref text);
            return GetText(text, text != null && LocalizationHelper.Instance.GetIsLocalized(text));
        }

        private static string GetText(ElravoMultiLanguageText aText, bool aIsLocalized)
        {
            if (aText == null)
            {
                return string.Empty;
            }
            // Localized texts are read in the current language. Unlocalized ones are read under
            // the fixed unlocalized-string language id, the same id SetTextAction writes to.
            return aIsLocalized ? LocalizationHelper.Instance.GetText(aText) : LocalizationHelper.Instance.GetText(aText, CommonConsts.sUnlocalizedStringLanguageId);
        }

        /// <summary>
        /// Builds the writer applied to the text once it is resolved or overridden. It first
        /// switches the localized flag through custodians if it differs, then writes the value in
        /// the current language or under the unlocalized language id, matching how GetText reads it
        /// back.
        /// </summary>
        private static Action<ElravoMultiLanguageText> SetTextAction(string aValue, bool aIsLocalized)
        {
            return text =>
            {
                if (LocalizationHelper.Instance.GetIsLocalized(text) != aIsLocalized)
                {
                    LocalizationHelper.Instance.SetIsLocalizedWithCustodians(text, aIsLocalized);
                }
                if (aIsLocalized)
                {
                    LocalizationHelper.Instance.SetText(text, aValue);
                }
                else
                {
                    LocalizationHelper.Instance.SetText(text, aValue, CommonConsts.sUnlocalizedStringLanguageId);
                }
            };
        }

        private bool IsTextLocalized(TraitBase aTraitObject, string aPropertyName)
        {
            // Only the Value property takes its localized state from the trait's resolved
            // IsLocalized. Any other property, or a Value whose flag does not resolve, counts as
            // localized.
            var isLocalized = true;
            if (aPropertyName == "Value")
            {
                TryToGetResolvedMetaData(aTraitObject, "IsLocalized", TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref isLocalized);
            }
            return isLocalized;
        }

        public override void SetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aValue)
        {
            // Uses the localized state of the feature trait's Value and passes no order label.
            SetTextTraitValue(aModel, aFeatureTrait, aValue, IsTextLocalized(aFeatureTrait.Model, "Value"), null);
        }

        public override void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue)
        {
            SetTextTraitValue(aTraitOverride, aPropertyName, aValue, IsTextLocalized(aTraitOverride, aPropertyName), null);
        }

        public override void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, bool aIsLocalized)
        {
            SetTextTraitValue(aTraitOverride, aPropertyName, aValue, aIsLocalized, null);
        }

        public override void SetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aValue, bool aIsLocalized, string aOrderLId)
        {
            // The overloads with an order label wrap the text writer into an action and hand it to
            // the private overload that applies it.
            SetTextTraitValue(aModel, aFeatureTrait, aValue, aOrderLId, SetTextAction(aValue, aIsLocalized));
        }

        public override void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, bool aIsLocalized, string aOrderLId)
        {
            SetTextTraitValue(aTraitOverride, aPropertyName, aValue, aOrderLId, SetTextAction(aValue, aIsLocalized));
        }

        public override void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, int aLangId)
        {
            SetTextTraitValue(aTraitOverride, aPropertyName, aValue, aLangId, null);
        }

        public override void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, int aLangId, string aOrderLId)
        {
            // Writes one given language directly and leaves the localized flag as it is.
            SetTextTraitValue(aTraitOverride, aPropertyName, aValue, aOrderLId, text => LocalizationHelper.Instance.SetText(text, aValue, aLangId));
        }

        #endregion

        #region Writing Metadata

        public override TValueType OverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, Func<BusinessModel, TValueType> aValueCreator)
        {
            // Hands straight to OverrideTraitData without looking for an existing override, unlike
            // the GetOrOverride overloads.
            return OverrideTraitData(aModel, aFeatureTrait, aValueCreator);
        }

        public override TValueType OverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Func<BusinessModel, TValueType> aValueCreator, bool aSealProperty)
        {
            // Sealing runs after the value is written, as a separate step.
            var result = OverrideTraitData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, aValueCreator);
            if (aSealProperty)
            {
                SealTraitDataValue(aTraitOverride, aPropertyName);
            }
            return result;
        }

        public override TValueType OverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, TValueType aValue)
        {
            return OverrideTraitData(aModel, aFeatureTrait, aValue);
        }

        public override TValueType OverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TValueType aValue, bool aSealProperty)
        {
            var result = OverrideTraitData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, aValue);
            if (aSealProperty)
            {
                SealTraitDataValue(aTraitOverride, aPropertyName);
            }
            return result;
        }

        public override TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, Func<BusinessModel, TValueType> aValueCreator)
        {
            object current;
            // An existing override is reused only when it already has the requested type.
            // Otherwise OverrideTraitData is called with the creator.
            if (aModel.FeatureStorage.ValueOverrides.TryGetValue(aFeatureTrait, out current) && current is TValueType)
            {
                return (TValueType)current;
            }
            return OverrideTraitData(aModel, aFeatureTrait, aValueCreator);
        }

        public override TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Func<BusinessModel, TValueType> aValueCreator, bool aSealProperty)
        {
            var result = GetOrOverrideTraitData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, aValueCreator);
            if (aSealProperty)
            {
                SealTraitDataValue(aTraitOverride, aPropertyName);
            }
            return result;
        }

        /// <summary>
        /// An existing override of the right type is passed to the init action with the feature
        /// storage as parent and returned. Otherwise ModelGenerator makes a fresh value under the
        /// parent that OverrideTraitData supplies, and the action runs on it. In both paths the
        /// action sees the value before it is returned.
        /// </summary>
        public override TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, Action<TValueType, BusinessModel> aInitAction)
        {
            object current;
            if (aModel.FeatureStorage.ValueOverrides.TryGetValue(aFeatureTrait, out current) && current is TValueType)
            {
                if (aInitAction != null)
                {
                    aInitAction((TValueType)current, aModel.FeatureStorage);
                }
                return (TValueType)current;
            }
            return OverrideTraitData(aModel, aFeatureTrait, (Func<BusinessModel, TValueType>)(parent =>
            {
                var value = ModelGenerator.Make<TValueType>(parent);
                if (aInitAction != null)
                {
                    aInitAction(value, parent);
                }
                return value;
            }));
        }

        public override TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, Action<TValueType, BusinessModel> aInitAction, bool aSealProperty)
        {
            var result = GetOrOverrideTraitData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value, aInitAction);
            if (aSealProperty)
            {
                SealTraitDataValue(aTraitOverride, aPropertyName);
            }
            return result;
        }

        public override TValueType GetOrOverrideTraitDataValue<TValueType>(TraitOverride aTraitOverride, string aPropertyName, bool aSealProperty)
        {
            // The null action, cast to pick the Action overload, means only the type check and
            // creation are wanted.
            return GetOrOverrideTraitDataValue<TValueType>(aTraitOverride, aPropertyName, (Action<TValueType, BusinessModel>)null, aSealProperty);
        }

        public override TValueType GetOrOverrideTraitDataValue<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            return GetOrOverrideTraitDataValue<TValueType>(aModel, aFeatureTrait, (Action<TValueType, BusinessModel>)null);
        }

        public override ModelDependency GetOrOverrideReferenceSlotTraitDataValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            // These wrappers fix the value type for reference slots (ModelDependency) and scripts
            // (ScriptTraitExpression), read Value and do not seal.
            return GetOrOverrideTraitDataValue<ModelDependency>(aModel, aFeatureTrait);
        }

        public override ModelDependency GetOrOverrideReferenceSlotTraitDataValue(TraitOverride aTraitOverride)
        {
            return GetOrOverrideTraitDataValue<ModelDependency>(aTraitOverride, "Value", false);
        }

        public override ScriptTraitExpression GetOrOverrideScriptTraitDataValue(TraitOverride aTraitOverride)
        {
            return GetOrOverrideTraitDataValue<ScriptTraitExpression>(aTraitOverride, "Value", false);
        }

        public override ScriptTraitExpression GetOrOverrideScriptTraitDataValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            return GetOrOverrideTraitDataValue<ScriptTraitExpression>(aModel, aFeatureTrait);
        }

        /// <summary>Layers above this trait can no longer override the property.</summary>
        public override void SealTraitDataValue(TraitOverride aTraitOverride, string aPropertyName)
        {
            // Reads the resolved Overrideability. If this trait itself already stores false, the
            // seal is there and nothing is written; otherwise false is written on this trait.
            // Example: a seal inherited from a lower layer still leads to a new seal stored here.
            var origin = GetResolvedMetaDataOrigin<bool>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability);
            if (origin != null && origin.IsCurrentTraitOrigin && !origin.Value)
            {
                return;
            }
            DoAsOrder(aTraitOverride.Parent as BusinessModel, "Elravo.ModelsEx.Orders.ModelCustomization.SealTraitValue.Caption",
                () => SetMetaData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability, false));
        }

        /// <summary>Removes the seal this trait put on the property; the layer below decides again.</summary>
        public override void ClearTraitDataValueSeal(TraitOverride aTraitOverride, string aPropertyName)
        {
            var origin = GetResolvedMetaDataOrigin<bool>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability);
            // An Overrideability entry stored on this trait is cleared whatever its value, true
            // included. Inherited or missing entries leave the call without effect.
            if (origin == null || !origin.IsCurrentTraitOrigin)
            {
                return;
            }
            DoAsOrder(aTraitOverride.Parent as BusinessModel, "Elravo.ModelsEx.Orders.ModelCustomization.ReleaseSealTraitValue.Caption",
                () => ClearAndOperateOnMetaData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability, null, null));
        }

        public override void ClearPropertyMetaData(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait)
        {
            // The model itself is the order target. Its stored value override for the feature
            // trait is cleared.
            DoAsOrder(aModel as BusinessModel, "Elravo.ModelsEx.Orders.ModelCustomization.ClearTraitOverride.Caption",
                () => ClearAndOperateOnModelValueOverride(aModel, aFeatureTrait, null, null));
        }

        public override void ClearPropertyMetaData(TraitOverride aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaPropertyTypes)
        {
            // Clears only the given metadata kinds of the property on this trait, with the trait's
            // parent as order target.
            DoAsOrder(aTraitObject.Parent as BusinessModel, "Elravo.ModelsEx.Orders.ModelCustomization.ClearTraitOverride.Caption",
                () => ClearAndOperateOnMetaData(aTraitObject, aPropertyName, aMetaPropertyTypes, null, null));
        }

        #endregion

        #region Feature Traits

        /// <summary>Adds a trait derived from aOriginTrait to the feature, at a grid position; templates using the feature get it too.</summary>
        public override TraitOverride CreateFeatureTrait(FeatureBlueprint aTargetFeature, TraitOverride aOriginTrait, Point aPosition)
        {
            TraitOverride result = null;
            DoAsOrder(aTargetFeature, "Elravo.ModelsEx.Orders.ModelCustomization.CreateFeatureTrait.Caption", () =>
            {
                // The new trait derives from aOriginTrait at the feature blueprint layer. It is
                // added to the feature before its Parent is set and before InitFeatureTrait runs.
                result = CreateTraitOverride(aOriginTrait, TraitOverride.TraitLayers.FeatureBlueprint, aTargetFeature);
                aTargetFeature.DoInCustodianMode(feature => feature.Traits.Add(result));
                result.Parent = aTargetFeature;
                InitFeatureTrait(result);
                // The grid position is stored on the feature, keyed by a reference to the new
                // trait.
                aTargetFeature.DoInCustodianMode(feature => feature.TraitPositions[new ModelReference<TraitOverride>(result)] = aPosition);
                // While the feature is the model being edited, activation and propagation are left
                // out. Otherwise the new trait is activated, and each feature override deriving
                // from this feature gets its own derived trait at the layer mapped from that
                // override's feature layer.
                if (aTargetFeature != CurrentlyEditedModel)
                {
                    Custodians.Instance.ActivateModel(result);
                    foreach (var featureOverride in GetReferencingFeatureOverrides(aTargetFeature))
                    {
                        var currentOverride = featureOverride;
                        currentOverride.DoInCustodianMode(feature => feature.Traits.Add(CreateTraitOverride(result, MapFeatureLayerToTraitLayer(feature.FeatureLayer), feature)));
                    }
                    // The shared payload is attached to the running order together with this
                    // structural change.
                    OrderManager.Instance.AttachOrderPayload(sUpdateDecoratorsOrderPayload);
                }
            });
            return result;
        }

        public override void RemoveFeatureTraits(IEnumerable<TraitOverride> aTraitOverrides)
        {
            // Materialized once, so the empty check and the loop see the same traits. The first
            // trait's parent is the target of the enclosing order, and each RemoveFeatureTrait
            // call issues its own DoAsOrder inside it.
            var traits = aTraitOverrides.ToList();
            if (traits.Count == 0)
            {
                return;
            }
            DoAsOrder(traits[0].Parent as BusinessModel, "Elravo.ModelsEx.Orders.ModelCustomization.RemoveFeatureTrait.Caption", () =>
            {
                foreach (var trait in traits)
                {
                    RemoveFeatureTrait(trait);
                }
            });
        }

        public override void RemoveFeatureTrait(TraitOverride aTraitOverride)
        {
            var feature = aTraitOverride.Parent as FeatureBlueprint;
            // Accepts only traits at the feature blueprint layer whose parent is a
            // FeatureBlueprint; anything else throws ArgumentException before any change.
            if (aTraitOverride.TraitLayer != TraitOverride.TraitLayers.FeatureBlueprint || feature == null)
            {
                throw new ArgumentException(string.Format("Trait {0} is not in feature blueprint layer!", aTraitOverride.DisplayName));
            }
            DoAsOrder(feature, "Elravo.ModelsEx.Orders.ModelCustomization.RemoveFeatureTrait.Caption", () =>
            {
                // Dependencies are removed first, while the trait is still in the feature. Then
                // its position entry and the trait itself are removed through RemoveAndDispose.
                RemoveTraitOverrideDependencies(aTraitOverride);
                feature.DoInCustodianMode(mdl =>
                {
                    mdl.TraitPositions.Remove(new ModelReference<TraitOverride>(aTraitOverride));
                    mdl.Traits.RemoveAndDispose(aTraitOverride);
                });
            });
        }

        public override TraitOverride GetHomeFeatureTrait(TraitOverride aTraitObject)
        {
            // Walks down BaseTrait while the layer value is greater than FeatureBlueprint, and
            // returns the trait where that stops only if it is exactly at that layer. A trait
            // already at FeatureBlueprint returns itself. One with a lower layer value, or a chain
            // that breaks, gives null.
            TraitBase current = aTraitObject;
            while (current is TraitOverride && GetTraitLayer(current) > TraitOverride.TraitLayers.FeatureBlueprint)
            {
                current = ((TraitOverride)current).BaseTrait.Model;
            }
            var trait = current as TraitOverride;
            return trait != null && GetTraitLayer(trait) == TraitOverride.TraitLayers.FeatureBlueprint ? trait : null;
        }

        public override Point GetFeatureTraitPosition(TraitOverride aTraitObject)
        {
            // Positions live on the home feature blueprint, so a trait from an upper layer reports
            // the position of the blueprint trait it derives from.
            var home = GetHomeFeatureTrait(aTraitObject);
            if (home == null || !(home.Parent is FeatureBlueprint))
            {
                throw new ArgumentException(string.Format("Trait {0} belongs to no feature blueprint!", aTraitObject.DisplayName));
            }
            return GetFeatureTraitPosition(home, (FeatureBlueprint)home.Parent);
        }

        public override void SetFeatureTraitPosition(TraitOverride aTraitObject, Point aPosition, FeatureBlueprint aHomeFeature)
        {
            var key = new ModelReference<TraitOverride>(aTraitObject);
            Point current;
            // No order is created when the stored position already equals the new one.
            if (aHomeFeature.TraitPositions.TryGetValue(key, out current) && current == aPosition)
            {
                return;
            }
            DoAsOrder(aHomeFeature, "Elravo.ModelsEx.Orders.ModelCustomization.SetTraitPosition.Caption",
                () => aHomeFeature.DoInCustodianMode(feature => feature.TraitPositions[key] = aPosition));
        }

        public override void SetFeatureTraitPosition(TraitOverride aTraitObject, Point aPosition)
        {
            // Moves the home blueprint trait, so every trait that reads its position from that
            // home sees the new position.
            var home = GetHomeFeatureTrait(aTraitObject);
            if (home == null || !(home.Parent is FeatureBlueprint))
            {
                throw new ArgumentException(string.Format("Trait {0} belongs to no feature blueprint!", aTraitObject.DisplayName));
            }
            SetFeatureTraitPosition(home, aPosition, (FeatureBlueprint)home.Parent);
        }

        #endregion

        #region Validation

        public override List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, string aPropertyName)
        {
            // The two-argument form passes false for throwing on fatals; both forms then forward
            // with an added true flag.
            return ValidateTrait(aTraitOverride, aPropertyName, false);
        }

        public override List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, string aPropertyName, bool aThrowingOnFatals)
        {
            return ValidateTrait(aTraitOverride, aPropertyName, true, aThrowingOnFatals);
        }

        /// <summary>Runs the validators of the trait's Value property on a candidate value.</summary>
        public override List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, object aValue, bool aStopOnFirst = false)
        {
            var result = new List<TraitValidationResult>();
            List<TypeInfo> validatorTypes = null;
            // Returns an empty list when the trait's chain does not end in a value or no validator
            // types resolve for Value.
            if (!IsTraitReady(aTraitOverride)
                || !TryToGetResolvedMetaData(aTraitOverride, "Value", TraitOverrideMetaData.MetaDataTypes.ValidatorTypes, TraitOverride.TraitLayers.Invalid, ref validatorTypes)
                || validatorTypes == null)
            {
                return result;
            }
            foreach (var validator in GetFinalValidators(validatorTypes))
            {
                // Skips validators aimed at other properties and those that report lacking the
                // information they need on this trait.
                if (validator.PropertyToValidate != "Value" || !validator.HasNecessaryInformation(aTraitOverride, true))
                {
                    continue;
                }
                var validationResult = validator.Validate(aTraitOverride, aValue);
                if (validationResult != null)
                {
                    result.Add(validationResult);
                    // With aStopOnFirst the list holds at most one result.
                    if (aStopOnFirst)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region Constraint Violations

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(ModelDependency aModelDependency)
        {
            var candidate = aModelDependency.CurrentModel.Model;
            // A dependency that points at no model has no violations.
            return candidate == null ? ModelDependencyConstraintViolationInfo.ViolationTypes.None : GetModelDependencyConstraintViolations(aModelDependency, candidate);
        }

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(TraitOverride aTraitOverride, BaseModel aCandidateModel)
        {
            return GetModelDependencyConstraintViolations(aTraitOverride, "Value", null, aCandidateModel);
        }

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(ModelReference<TraitOverride> aTemplateTrait, BaseModel aCandidateModel)
        {
            return GetModelDependencyConstraintViolations(aTemplateTrait.Model, aCandidateModel);
        }

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(ModelDependency aModelDependency, BaseModel aCandidateModel)
        {
            // The dependency's parent model and its property name there locate the constraints to
            // check.
            return GetModelDependencyConstraintViolations(aModelDependency.Parent as BusinessModel, aModelDependency.ParentPropertyName, aModelDependency, aCandidateModel);
        }

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyCollectionConstraintViolations(TraitOverride aReferenceStripTraitOverride, BaseModel aCandidateModel)
        {
            return GetModelDependencyConstraintViolations(aReferenceStripTraitOverride, "Value", null, aCandidateModel);
        }

        public override ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyCollectionConstraintViolations(ModelReference<TraitOverride> aTemplateTrait, BaseModel aCandidateModel)
        {
            return GetModelDependencyCollectionConstraintViolations(aTemplateTrait.Model, aCandidateModel);
        }

        public override List<ModelDependencyConstraintViolationInfo> GetModelDependencyCollectionConstraintViolations(TraitOverride aReferenceStripTraitOverride)
        {
            // Checks each entry of the reference strip's resolved collection and adds one info per
            // entry with a violation. Entries pointing at no model, and an unresolved or null
            // collection, add nothing.
            var result = new List<ModelDependencyConstraintViolationInfo>();
            ReferenceStripTraitValueModelDependencyCollection collection = null;
            if (!TryToGetResolvedMetaData(aReferenceStripTraitOverride, "Value", TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref collection) || collection == null)
            {
                return result;
            }
            foreach (var dependency in collection.ModelDependencies)
            {
                var candidate = dependency.CurrentModel.Model;
                if (candidate == null)
                {
                    continue;
                }
                var violations = GetModelDependencyConstraintViolations(aReferenceStripTraitOverride, "Value", dependency, candidate);
                if (violations != ModelDependencyConstraintViolationInfo.ViolationTypes.None)
                {
                    result.Add(new ModelDependencyConstraintViolationInfo(dependency, violations));
                }
            }
            return result;
        }

        public override EnumEntryViolationInfo.ViolationTypes GetEnumEntryViolations(EnumTraitValueEntry aEntry)
        {
            // Collects every applicable flag instead of stopping at the first. Example: an entry
            // with an empty technical name and the same Value as a sibling gets TechnicalNameEmpty
            // and ValueNotUnique together.
            var result = EnumEntryViolationInfo.ViolationTypes.None;
            var definition = aEntry.Parent as EnumTraitValueDefinition;
            // The entry is excluded by reference, so it is not counted as its own duplicate. An
            // entry outside a definition has no siblings, so none of the uniqueness flags can
            // fire.
            var siblings = definition != null ? definition.Entries.Where(entry => entry != aEntry).ToList() : new List<EnumTraitValueEntry>();

            var displayName = GetDisplayName(aEntry);
            // A whitespace-only display name counts as empty. The technical name uses
            // IsNullOrEmpty instead, so one made of spaces goes on to the uniqueness and format
            // checks.
            if (string.IsNullOrWhiteSpace(displayName))
            {
                result |= EnumEntryViolationInfo.ViolationTypes.DisplayNameEmpty;
            }
            else if (siblings.Any(entry => string.Equals(GetDisplayName(entry), displayName, StringComparison.OrdinalIgnoreCase)))
            {
                result |= EnumEntryViolationInfo.ViolationTypes.DisplayNameNotUnique;
            }

            var technicalName = aEntry.TechnicalName;
            if (string.IsNullOrEmpty(technicalName))
            {
                result |= EnumEntryViolationInfo.ViolationTypes.TechnicalNameEmpty;
            }
            else
            {
                if (siblings.Any(entry => string.Equals(entry.TechnicalName, technicalName, StringComparison.OrdinalIgnoreCase)))
                {
                    result |= EnumEntryViolationInfo.ViolationTypes.TechnicalNameNotUnique;
                }
                // The format flag is set when MakeValidTechnicalIdentifier returns anything but
                // the name unchanged.
                if (CustodianHelpers.MakeValidTechnicalIdentifier(technicalName) != technicalName)
                {
                    result |= EnumEntryViolationInfo.ViolationTypes.TechnicalNameFormat;
                }
            }

            // Values are compared with ==, against every other entry of the definition.
            if (siblings.Any(entry => entry.Value == aEntry.Value))
            {
                result |= EnumEntryViolationInfo.ViolationTypes.ValueNotUnique;
            }
            return result;
        }

        public override List<EnumEntryViolationInfo> GetEnumDefinitionViolations(EnumTraitValueDefinition aDefinition)
        {
            var result = new List<EnumEntryViolationInfo>();
            // Adds one info per entry that has any flag; entries without flags are left out.
            foreach (var entry in aDefinition.Entries)
            {
                var violations = GetEnumEntryViolations(entry);
                if (violations != EnumEntryViolationInfo.ViolationTypes.None)
                {
                    result.Add(new EnumEntryViolationInfo(entry, violations));
                }
            }
            return result;
        }

        #endregion

        #region Feature Layers

        public override FeatureBlueprint GetHomeFeature(FeatureBase aFeatureObject)
        {
            // Follows BaseFeature links down; null if the chain breaks or ends in something other
            // than a FeatureBlueprint.
            var current = aFeatureObject;
            while (current is FeatureOverride)
            {
                current = ((FeatureOverride)current).BaseFeature.Model;
            }
            return current as FeatureBlueprint;
        }

        public override bool ContainsOverrides(FeatureOverride aFeatureObject, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            var decorator = aFeatureObject as FeatureOverrideDecorator;
            // A decorator also counts value overrides kept in its owner's feature storage, keyed
            // by each decorator trait's FeatureBaseTrait. This extra check applies only to the
            // Value kind; after it, each trait is asked through the per-trait ContainsOverrides.
            if (decorator != null && aMetaDataType == TraitOverrideMetaData.MetaDataTypes.Value)
            {
                var model = decorator.Owner.Model as IModelWithFeatureStorage;
                if (model != null && aFeatureObject.Traits.OfType<TraitOverrideDecorator>().Any(trait => model.FeatureStorage.ValueOverrides.ContainsKey(trait.FeatureBaseTrait)))
                {
                    return true;
                }
            }
            return aFeatureObject.Traits.Any(trait => ContainsOverrides(trait, aMetaDataType));
        }

        public override FeatureLayerInfo GetAncestor(FeatureBase aFeatureObject, FeatureOverride.FeatureLayers aLayer)
        {
            // Takes the first entry of the full path at that layer, or the default value when none
            // is at it.
            return GetOverridingPath(aFeatureObject).Find(info => info.Layer == aLayer);
        }

        public override List<FeatureLayerInfo> GetOverridingPath(FeatureBase aFeatureObject)
        {
            return GetOverridingPath(aFeatureObject, FeatureOverride.FeatureLayers.Invalid, null);
        }

        public override List<FeatureLayerInfo> GetOverridingPath(FeatureBase aFeatureObject, FeatureOverride.FeatureLayers aLayerLimit, Predicate<FeatureBase> aPredicate)
        {
            // Lists the feature and then its bases, stopping once a layer value is below
            // aLayerLimit or the chain ends. The predicate only filters entries and does not stop
            // the walk. Example: for an override O deriving from a blueprint B with no predicate
            // and a limit they both meet, the path is [O, B].
            var overridingPath = new List<FeatureLayerInfo>();
            var current = aFeatureObject;
            while (current != null && GetFeatureLayer(current) >= aLayerLimit)
            {
                if (aPredicate == null || aPredicate(current))
                {
                    overridingPath.Add(new FeatureLayerInfo(current));
                }
                var featureOverride = current as FeatureOverride;
                current = featureOverride != null ? featureOverride.BaseFeature.Model : null;
            }
            return overridingPath;
        }

        public override FeatureLayerInfo GetRelevantAncestor(FeatureBase aFeatureObject)
        {
            // Of the condensed path, the last entry (the one nearest the blueprint) holding value
            // overrides wins. When there is none, the blueprint ancestor is used.
            return GetCondensedOverridingPath(aFeatureObject).LastOrDefault() ?? GetAncestor(aFeatureObject, FeatureOverride.FeatureLayers.FeatureBlueprint);
        }

        public override List<FeatureLayerInfo> GetCondensedOverridingPath(FeatureBase aFeatureObject)
        {
            // Walks no lower than the FeatureBlueprint layer and keeps only feature overrides that
            // hold Value overrides.
            return GetOverridingPath(aFeatureObject, FeatureOverride.FeatureLayers.FeatureBlueprint, feature =>
            {
                var featureOverride = feature as FeatureOverride;
                return featureOverride != null && ContainsOverrides(featureOverride, TraitOverrideMetaData.MetaDataTypes.Value);
            });
        }

        #endregion
    }
}
