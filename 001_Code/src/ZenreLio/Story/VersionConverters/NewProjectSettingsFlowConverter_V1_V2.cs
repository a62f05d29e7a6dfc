/*
 * Does the schema-level upgrade of ProjectSettingsFlow records from version 1 to 2. It finds the
 * BuiltInScriptSupport property in the version 2 class descriptor and adds it to the property map
 * with the value false. Records saved before that property existed therefore load with built-in
 * script support off. A missing property raises SnapshotWriterException naming the class id.
 */
using System.Collections.Generic;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using Elravo.ModelFramework.SchemaSerialization.Snapshot;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
    [VersionConverterBindingAttribute(typeof(ProjectSettingsFlow), 1)]
    public class NewProjectSettingsFlowConverter_V1_V2 : Elravo.ModelFramework.SchemaSerialization.Versioning.VersionConverter
    {
        public NewProjectSettingsFlowConverter_V1_V2(ushort aClassId, byte aVersion)
          : base(aClassId, aVersion)
        {
        }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            // get new class descriptor
            ClassSchemaDescriptor lNewClassDescriptor = SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, 2);

            // new property to get value for
            PropertySchemaDescriptor lPropDesc;

            // Property id and interface id are packed into one uint key, the form the descriptor's
            // Properties dictionary is looked up by.
            uint lScriptSupportPropId = SchemaManager.MakePropertyId((ushort)ProjectSettingsFlow.PropertyID.BuiltInScriptSupport,
                                                                     (ushort)ProjectSettingsFlow.PropertyInterfaceID.BuiltInScriptSupport);

            if (!lNewClassDescriptor.Properties.TryGetValue(lScriptSupportPropId, out lPropDesc))
            {
                // Thrown before the map is touched, so a failed lookup leaves aProperties
                // unchanged.
                throw new SnapshotWriterException("Property \"BuiltInScriptSupport\" not found in class schema of id {0}",
                                                  aDescriptor.Id);
            }
            // Dictionary.Add throws if an entry for this descriptor is already in the map.
            aProperties.Add(lPropDesc, false);

            return lNewClassDescriptor;
        }
    }
}
