// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using Elravo.ModelFramework.Serialization.SnapshotSerializer;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using TypeInfo = Elravo.Tools.StaticUtils.TypeInfo;

namespace Elravo.ModelFramework.Serialization
{
    /// <summary>Writes models into property bags and builds models from them; loading runs the version converters.</summary>
    internal static class PropertyBag
    {
        /// <summary>Format version written by this replacement (above every MaxFromSaveFileVersion of the converters).</summary>
        internal const int cSaveFileVersion = 46;

        private const BindingFlags cInstance = BindingFlags.Public | BindingFlags.Instance;

        #region writing

        /// <summary>The root and (aDeep) every model it owns, root first.</summary>
        public static SerializedModelInformation Write(BaseModel aRoot, bool aDeep)
        {
            List<StoredModel> vModels = new List<StoredModel>();
            Dictionary<ulong, Guid> vGuids = new Dictionary<ulong, Guid>();
            Queue<BaseModel> vPending = new Queue<BaseModel>();
            HashSet<BaseModel> vSeen = new HashSet<BaseModel> { aRoot };
            vPending.Enqueue(aRoot);
            while (vPending.Count > 0)
            {
                BaseModel vModel = vPending.Dequeue();
                PropertyContainer vBag = new PropertyContainer();
                foreach (PropertyInfo vProperty in StoredProperties(vModel.GetType()))
                {
                    object vValue;
                    try
                    {
                        vValue = vProperty.GetValue(vModel);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (!vProperty.CanWrite && !(vValue is IEnumerable))
                    {
                        continue;
                    }
                    Func<BaseModel, ProxyConversionInfo> vRef = aM =>
                    {
                        if (aDeep && vProperty.Name != "Parent" && (aM as HierarchicalModel)?.Parent == vModel && vSeen.Add(aM))
                        {
                            vPending.Enqueue(aM);
                        }
                        return new ProxyConversionInfo(GuidOf(aM.Id, vGuids), aM.GetType());
                    };
                    vBag.Properties[vProperty.Name] = new PropertyWrapper { Name = vProperty.Name, Value = Encode(vValue, vRef, vGuids) };
                }
                vModels.Add(new StoredModel(vModel.TypeInfo.TypeKey, vModel.TypeInfo.Version, GuidOf(vModel.Id, vGuids), vBag));
            }
            return new SerializedModelInformation(vModels[0].Guid, vModels, cSaveFileVersion);
        }

        private static IEnumerable<PropertyInfo> StoredProperties(Type aType)
        {
            return TypeInfoManager.GetTypeInfo(aType).PropertyInfos.Where(aP => aP.CanRead && aP.GetGetMethod() != null && aP.Name != "Id"
                && !aP.IsDefined(typeof(TransientModelPropertyAttribute), true) && (aP.DeclaringType != typeof(BaseModel) || aP.Name == "DisplayName"));
        }

        private static Guid GuidOf(ulong aId, Dictionary<ulong, Guid> aGuids)
        {
            Guid vGuid = InstanceIdManager.GetOriginalGuid(aId);
            if (vGuid == Guid.Empty && !aGuids.TryGetValue(aId, out vGuid))
            {
                vGuid = Guid.NewGuid();
                aGuids[aId] = vGuid;
            }
            return vGuid;
        }

        private static object Encode(object aValue, Func<BaseModel, ProxyConversionInfo> aRef, Dictionary<ulong, Guid> aGuids)
        {
            if (aValue == null || aValue is string || aValue is Type || aValue is TypeInfo || aValue.GetType().IsValueType)
            {
                return aValue;
            }
            if (aValue is BaseModel vModel)
            {
                return aRef(vModel);
            }
            Type vReferenceType = GenericBase(aValue.GetType(), typeof(ModelReference<>));
            if (vReferenceType != null)
            {
                ulong vId = (ulong)aValue.GetType().GetProperty("Id").GetValue(aValue);
                return new ProxyConversionInfo(vId == 0 ? Guid.Empty : GuidOf(vId, aGuids), aValue.GetType());
            }
            Type vDictionary = GenericInterface(aValue.GetType(), typeof(IDictionary<,>));
            if (vDictionary != null || aValue is IDictionary)
            {
                List<ProxyEntry> vEntries = new List<ProxyEntry>();
                foreach (object vEntry in (IEnumerable)aValue)
                {
                    Type vEntryType = vEntry.GetType();
                    object vKey = vEntryType.GetProperty("Key").GetValue(vEntry);
                    object vValue = vEntryType.GetProperty("Value").GetValue(vEntry);
                    vEntries.Add(new ProxyEntry(AsInfo(Encode(vKey, aRef, aGuids), vKey), AsInfo(Encode(vValue, aRef, aGuids), vValue)));
                }
                return vEntries;
            }
            if (aValue is IEnumerable vItems)
            {
                return vItems.Cast<object>().Select(aI => AsInfo(Encode(aI, aRef, aGuids), aI)).ToList();
            }
            MethodInfo vClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
            return vClone.Invoke(aValue, null);
        }

        /// <summary>A collection held in an entry or element keeps its type (dictionary values of type object).</summary>
        private static ProxyConversionInfo AsInfo(object aEncoded, object aValue)
        {
            return aEncoded as ProxyConversionInfo ?? new ProxyConversionInfo(aEncoded, aEncoded is List<ProxyConversionInfo> ? aValue.GetType() : null);
        }

        #endregion

        #region reading

        /// <summary>
        /// Builds the stored models: field pass (instances, converters on the bags), properties, post pass, custodian pass
        /// (CustodianState VersionConversion, then the post-load converters), caches cleared. aNewIds: fresh ids (copies) instead of the stored identities.
        /// Returns the built root.
        /// </summary>
        public static BaseModel Read(SerializedModelInformation aInformation, ConverterContext.Contexts aContext, bool aNewIds, HierarchicalModel aParent)
        {
            ConversionRunner vRunner = new ConversionRunner(aInformation.SaveFileVersion, aContext);
            Dictionary<Guid, BaseModel> vBuilt = new Dictionary<Guid, BaseModel>();
            List<Tuple<BaseModel, List<IVersionConverter>, PropertyContainer>> vLoaded = new List<Tuple<BaseModel, List<IVersionConverter>, PropertyContainer>>();
            BaseModel vRoot = null;
            try
            {
                using (Custodians.Instance.PushState(CustodianStates.Loading))
                using (Custodians.Instance.PushMode(CustodianModes.Disabled))
                {
                    MacroOrderManager.DoOccluded(() =>
                    {
                        foreach (StoredModel vStored in aInformation.Models)
                        {
                            BaseModel vModel = Build(vRunner, vStored, aNewIds, out List<IVersionConverter> vChain, out PropertyContainer vBag);
                            if (vModel != null)
                            {
                                vBuilt[vStored.Guid] = vModel;
                                vLoaded.Add(Tuple.Create(vModel, vChain, vBag));
                            }
                        }
                        HashSet<Guid> vDiscarded = Discarded(aInformation, vLoaded.SelectMany(aL => aL.Item3.DiscardedModels));
                        foreach (Guid vGuid in vDiscarded.Where(vBuilt.ContainsKey))
                        {
                            vBuilt[vGuid].Dispose();
                            vLoaded.RemoveAll(aL => aL.Item1 == vBuilt[vGuid]);
                            vBuilt.Remove(vGuid);
                        }
                        foreach (Tuple<BaseModel, List<IVersionConverter>, PropertyContainer> vEntry in vLoaded)
                        {
                            Assign(vEntry.Item1, vEntry.Item3, vBuilt);
                        }
                        vBuilt.TryGetValue(aInformation.Root, out vRoot);
                        if (vRoot is HierarchicalModel vHierarchical && (aParent != null || aNewIds))
                        {
                            vHierarchical.Parent = aParent;
                        }
                    });
                }
                if (vRoot is IProjectRoot)
                {
                    ModelRepository.Instance.ChainingFinished(vRoot);
                }
                MacroOrderManager.DoOccluded(() =>
                {
                    foreach (Tuple<BaseModel, List<IVersionConverter>, PropertyContainer> vEntry in vLoaded)
                    {
                        vRunner.SetLoadedVersion(vEntry.Item1.TypeInfo, StoredVersion(aInformation, vEntry.Item1, vBuilt));
                        vRunner.PostConvert(vEntry.Item1, vEntry.Item2);
                    }
                    using (Custodians.Instance.PushState(CustodianStates.VersionConversion))
                    {
                        foreach (Tuple<BaseModel, List<IVersionConverter>, PropertyContainer> vEntry in vLoaded.Where(aL => !(aL.Item1 is ConversionModelDummy)))
                        {
                            vRunner.SetLoadedVersion(vEntry.Item1.TypeInfo, StoredVersion(aInformation, vEntry.Item1, vBuilt));
                            vRunner.CustodianConvert(vEntry.Item1, vEntry.Item2);
                            vRunner.CustodianConvert(vEntry.Item1, vRunner.PostLoadConverters(vEntry.Item1.GetType()));
                        }
                    }
                });
            }
            finally
            {
                vRunner.Finish();
                foreach (BaseModel vDummy in vLoaded.Select(aL => aL.Item1).OfType<ConversionModelDummy>())
                {
                    vDummy.Dispose();
                }
            }
            return vRoot;
        }

        private static int StoredVersion(SerializedModelInformation aInformation, BaseModel aModel, Dictionary<Guid, BaseModel> aBuilt)
        {
            return aInformation.Models.First(aS => aBuilt.TryGetValue(aS.Guid, out BaseModel vModel) && vModel == aModel).Version;
        }

        /// <summary>Field pass of one stored model: the instance (a dummy for a gone type), its bag after the converters and (aChain) the converters of its later passes.</summary>
        private static BaseModel Build(ConversionRunner aRunner, StoredModel aStored, bool aNewIds, out List<IVersionConverter> aChain, out PropertyContainer aBag)
        {
            aChain = new List<IVersionConverter>();
            aBag = aStored.Properties;
            Type vType = TypeInfoManager.ResolveTypeKey(aStored.TypeKey);
            List<IVersionConverter> vBackward = null;
            if (vType == null || !typeof(BaseModel).IsAssignableFrom(vType))
            {
                vBackward = aRunner.GetBackwardConverters(aStored.TypeKey);
                vType = vBackward.Select(aC => aC.TargetType).FirstOrDefault(aT => aT != null)?.DotNetType;
                if (vType == null)
                {
                    ZalreZo.Manifests.ApplicationManifest.GetLogger().Warning("Stored model {0}: type unknown, skipped", aStored);
                    return null;
                }
            }
            BaseModel vModel = (BaseModel)Activator.CreateInstance(vType, true);
            if (!aNewIds)
            {
                vModel.Id = InstanceIdManager.MapPermanentGuid(aStored.Guid);
            }
            TypeInfo vTypeInfo = TypeInfoManager.GetTypeInfo(vType);
            int vVersion = vBackward == null ? SchemaVersionConversion.Upgrade(vType, aStored, aRunner.LogLines, out aBag) : aStored.Version;
            aChain = aRunner.Chain(vTypeInfo, vVersion, vBackward);
            aBag = aRunner.Convert(vModel, aChain, aBag);
            if (vVersion > aStored.Version)
            {
                // the bound converters did the field pass; the post and custodian passes still run from the stored version
                aChain = aRunner.Chain(vTypeInfo, aStored.Version, null);
            }
            return vModel;
        }

        /// <summary>Guids of dropped owned models and of everything they own in turn.</summary>
        private static HashSet<Guid> Discarded(SerializedModelInformation aInformation, IEnumerable<Guid> aDropped)
        {
            HashSet<Guid> vResult = new HashSet<Guid>(aDropped);
            bool vGrown = vResult.Count > 0;
            while (vGrown)
            {
                vGrown = false;
                foreach (StoredModel vStored in aInformation.Models.Where(aS => !vResult.Contains(aS.Guid)))
                {
                    if (vStored.Properties.Properties.TryGetValue("Parent", out PropertyWrapper vParent) && vParent.Value is ProxyConversionInfo vInfo && vInfo.ProxyValue is Guid vGuid && vResult.Contains(vGuid))
                    {
                        vGrown |= vResult.Add(vStored.Guid);
                    }
                }
            }
            return vResult;
        }

        /// <summary>Sets the stored properties the model's class still has (Parent first).</summary>
        private static void Assign(BaseModel aModel, PropertyContainer aBag, Dictionary<Guid, BaseModel> aBuilt)
        {
            foreach (PropertyWrapper vWrapper in aBag.Properties.Values.OrderBy(aW => aW.Name == "Parent" ? 0 : 1))
            {
                PropertyInfo vProperty = aModel.GetType().GetProperties(cInstance).Where(aP => aP.Name == vWrapper.Name && aP.GetIndexParameters().Length == 0).OrderByDescending(aP => Depth(aP.DeclaringType)).FirstOrDefault();
                if (vProperty == null || vProperty.IsDefined(typeof(TransientModelPropertyAttribute), true))
                {
                    continue;
                }
                try
                {
                    AssignProperty(aModel, vProperty, vWrapper.Value, aBuilt);
                }
                catch (Exception vException)
                {
                    ZalreZo.Manifests.ApplicationManifest.GetLogger().DumpException(vException.InnerException ?? vException, "Stored property {0} of {1} not set", vWrapper.Name, aModel);
                }
            }
        }

        private static int Depth(Type aType)
        {
            int vDepth = 0;
            for (Type vType = aType; vType != null; vType = vType.BaseType)
            {
                vDepth++;
            }
            return vDepth;
        }

        private static void AssignProperty(BaseModel aModel, PropertyInfo aProperty, object aStored, Dictionary<Guid, BaseModel> aBuilt)
        {
            Type vType = aProperty.PropertyType;
            if (aStored is List<ProxyEntry> || aStored is List<ProxyConversionInfo>)
            {
                object vCollection = aProperty.GetValue(aModel);
                if (vCollection == null && aProperty.CanWrite)
                {
                    vCollection = CreateCollection(vType, aModel, aProperty.Name);
                    aProperty.SetValue(aModel, vCollection);
                }
                if (vCollection != null)
                {
                    Fill(vCollection, aStored, aBuilt);
                }
                return;
            }
            if (aProperty.CanWrite && aProperty.GetSetMethod() != null)
            {
                aProperty.SetValue(aModel, Decode(aStored, vType, aBuilt));
            }
        }

        private static object CreateCollection(Type aType, BaseModel aOwner, string aName)
        {
            if (aType.IsInterface || aType.IsAbstract)
            {
                Type vDictionary = GenericInterface(aType, typeof(IDictionary<,>));
                Type vElement = GenericInterface(aType, typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object);
                aType = vDictionary != null ? typeof(Dictionary<,>).MakeGenericType(vDictionary.GetGenericArguments()) : typeof(List<>).MakeGenericType(vElement);
            }
            ConstructorInfo vOwned = aType.GetConstructor(new[] { typeof(BaseModel), typeof(string) });
            return vOwned != null ? vOwned.Invoke(new object[] { aOwner, aName }) : Activator.CreateInstance(aType, true);
        }

        /// <summary>Clears the collection and adds the stored elements (dictionaries: entries).</summary>
        private static void Fill(object aCollection, object aStored, Dictionary<Guid, BaseModel> aBuilt)
        {
            Type vDictionary = GenericInterface(aCollection.GetType(), typeof(IDictionary<,>));
            if (vDictionary != null && aStored is List<ProxyEntry> vEntries)
            {
                Type[] vArguments = vDictionary.GetGenericArguments();
                vDictionary.GetInterfaces().First(aI => aI.IsGenericType && aI.GetGenericTypeDefinition() == typeof(ICollection<>)).GetMethod("Clear").Invoke(aCollection, null);
                PropertyInfo vIndexer = vDictionary.GetProperty("Item");
                foreach (ProxyEntry vEntry in vEntries)
                {
                    vIndexer.SetValue(aCollection, Decode(vEntry.Value, vArguments[1], aBuilt), new[] { Decode(vEntry.Key, vArguments[0], aBuilt) });
                }
                return;
            }
            Type vCollection = GenericInterface(aCollection.GetType(), typeof(ICollection<>));
            if (vCollection != null && aStored is List<ProxyConversionInfo> vItems)
            {
                Type vElement = vCollection.GetGenericArguments()[0];
                vCollection.GetMethod("Clear").Invoke(aCollection, null);
                MethodInfo vAdd = vCollection.GetMethod("Add");
                foreach (ProxyConversionInfo vItem in vItems)
                {
                    object vValue = Decode(vItem, vElement, aBuilt);
                    if (vValue != null || !vElement.IsValueType)
                    {
                        vAdd.Invoke(aCollection, new[] { vValue });
                    }
                }
            }
        }

        /// <summary>Stored value as an instance of aType: models by guid (built in this load, else the registered model), references by id, plain values converted.</summary>
        private static object Decode(object aStored, Type aType, Dictionary<Guid, BaseModel> aBuilt)
        {
            if (aStored is ProxyConversionInfo vInfo)
            {
                if (vInfo.ProxyValue is Guid vGuid && vInfo.ValueType != null)
                {
                    BaseModel vModel = null;
                    ulong vId = 0;
                    if (vGuid != Guid.Empty)
                    {
                        vId = aBuilt.TryGetValue(vGuid, out vModel) ? vModel.Id : InstanceIdManager.MapPermanentGuid(vGuid);
                        vModel = vModel ?? ModelRepository.Instance.GetModel(vId);
                    }
                    if (GenericBase(vInfo.ValueType, typeof(ModelReference<>)) != null)
                    {
                        Type vReferenceType = aType.IsAssignableFrom(vInfo.ValueType) ? vInfo.ValueType : aType;
                        return vId == 0 ? Activator.CreateInstance(vReferenceType) : Activator.CreateInstance(vReferenceType, vId);
                    }
                    return vModel;
                }
                if (vInfo.ProxyValue is List<ProxyConversionInfo> && vInfo.ValueType != null)
                {
                    object vCollection = CreateCollection(vInfo.ValueType, null, null);
                    Fill(vCollection, vInfo.ProxyValue, aBuilt);
                    return vCollection;
                }
                aStored = vInfo.ProxyValue;
            }
            if (aStored == null || aType.IsInstanceOfType(aStored))
            {
                return aStored;
            }
            Type vTarget = Nullable.GetUnderlyingType(aType) ?? aType;
            if (vTarget.IsEnum)
            {
                return aStored is string vName ? Enum.Parse(vTarget, vName) : Enum.ToObject(vTarget, aStored);
            }
            return aStored is IConvertible ? System.Convert.ChangeType(aStored, vTarget, System.Globalization.CultureInfo.InvariantCulture) : aStored;
        }

        #endregion

        internal static Type GenericInterface(Type aType, Type aDefinition)
        {
            if (aType.IsGenericType && aType.GetGenericTypeDefinition() == aDefinition)
            {
                return aType;
            }
            return aType.GetInterfaces().FirstOrDefault(aI => aI.IsGenericType && aI.GetGenericTypeDefinition() == aDefinition);
        }

        private static Type GenericBase(Type aType, Type aDefinition)
        {
            for (Type vType = aType; vType != null; vType = vType.BaseType)
            {
                if (vType.IsGenericType && vType.GetGenericTypeDefinition() == aDefinition)
                {
                    return vType;
                }
            }
            return null;
        }
    }

    /// <summary>Edit-session copies of model trees.</summary>
    public static class SnapshotHelper
    {
        /// <summary>Property bags of aRoot and (aDeep) the models it owns; references as stored ids.</summary>
        public static object SnapshotOdt(BusinessModel aRoot, bool aDeep)
        {
            return PropertyBag.Write(aRoot, aDeep);
        }

        /// <summary>New instances with new ids from a snapshot, the root under aParent; aDeep false builds the root only.</summary>
        public static T CreateOdtFromSnapshot<T>(object aSnapshot, HierarchicalModel aParent, bool aDeep) where T : BaseModel
        {
            SerializedModelInformation vInformation = (SerializedModelInformation)aSnapshot;
            if (!aDeep)
            {
                vInformation = new SerializedModelInformation(vInformation.Root, vInformation.Models.Where(aS => aS.Guid == vInformation.Root).ToList(), vInformation.SaveFileVersion);
            }
            return (T)PropertyBag.Read(vInformation, ConverterContext.Contexts.Snapshots, true, aParent);
        }
    }
}
