// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace Elravo.ModelFramework.SchemaSerialization.Versioning
{
    /// <summary>Entry point of the schema-serializer converters ([VersionConverterBinding]): upgrades a stored object whose properties carry schema ids (StoredModel.SchemaPropertyIds).</summary>
    internal static class SchemaVersionConversion
    {
        /// <summary>Runs the bound converters from the stored version on; returns the version reached and (aBag) the upgraded values.</summary>
        public static int Upgrade(Type aModelType, StoredModel aStored, List<string> aLog, out PropertyContainer aBag)
        {
            aBag = aStored.Properties;
            ClassIdAttribute vClassId = (ClassIdAttribute)Attribute.GetCustomAttribute(aModelType, typeof(ClassIdAttribute), false);
            int vTarget = TypeInfoManager.GetTypeInfo(aModelType).Version;
            int vVersion = aStored.Version;
            if (vClassId == null || aStored.SchemaPropertyIds == null || vVersion >= vTarget)
            {
                return vVersion;
            }
            List<Tuple<Type, VersionConverterBindingAttribute>> vBindings = AppDomain.CurrentDomain.GetAssemblies().SelectMany(GeneralUtils.GetLoadableTypes)
                .Where(aT => aT.IsClass && !aT.IsAbstract && typeof(VersionConverter).IsAssignableFrom(aT))
                .SelectMany(aT => ((VersionConverterBindingAttribute[])Attribute.GetCustomAttributes(aT, typeof(VersionConverterBindingAttribute), false)).Select(aA => Tuple.Create(aT, aA)))
                .Where(aB => aB.Item2.Type == aModelType).ToList();
            if (vBindings.Count == 0)
            {
                return vVersion;
            }
            ClassSchemaDescriptor vDescriptor = new ClassSchemaDescriptor(vClassId.Id, (byte)vVersion);
            Dictionary<PropertySchemaDescriptor, object> vValues = new Dictionary<PropertySchemaDescriptor, object>();
            foreach (KeyValuePair<string, uint> vId in aStored.SchemaPropertyIds)
            {
                aStored.Properties.Properties.TryGetValue(vId.Key, out PropertyWrapper vWrapper);
                PropertySchemaDescriptor vProperty = new PropertySchemaDescriptor((ushort)(vId.Value & 0xFFFF), (ushort)(vId.Value >> 16), vId.Key, vWrapper?.Value?.GetType() ?? typeof(object));
                vDescriptor.Properties[vId.Value] = vProperty;
                vValues[vProperty] = vWrapper?.Value;
            }
            while (vVersion < vTarget)
            {
                Tuple<Type, VersionConverterBindingAttribute> vBinding = vBindings.FirstOrDefault(aB => aB.Item2.FromVersion == vVersion);
                if (vBinding == null)
                {
                    break;
                }
                try
                {
                    VersionConverter vConverter = (VersionConverter)Activator.CreateInstance(vBinding.Item1, vClassId.Id, (byte)vVersion);
                    vDescriptor = vConverter.Upgrade(vDescriptor, vValues) ?? vDescriptor;
                    aLog.Add(aStored + " " + vBinding.Item1.Name + ": upgraded to " + Math.Max(vDescriptor.Version, vVersion + 1) + ";");
                }
                catch (Exception vException)
                {
                    ZalreZo.Manifests.ApplicationManifest.GetLogger().DumpException(vException.InnerException ?? vException, "Schema converter {0} failed on {1}", vBinding.Item1.Name, aStored);
                    break;
                }
                vVersion = Math.Max(vDescriptor.Version, vVersion + 1);
            }
            // back into the bag: the values whose property the reached descriptor still has, by name
            HashSet<string> vKept = new HashSet<string>(vDescriptor.Properties.Values.Select(aP => aP.Name));
            aBag = new PropertyContainer();
            foreach (KeyValuePair<PropertySchemaDescriptor, object> vValue in vValues.Where(aV => aV.Key != null && vKept.Contains(aV.Key.Name)))
            {
                aBag.Properties[vValue.Key.Name] = new PropertyWrapper { Name = vValue.Key.Name, Value = PropertyContainer.CopyValue(vValue.Value) };
            }
            return vVersion;
        }
    }
}
