/*
 * Does the schema-level upgrade of Pin records from version 2 to 3. It reads the old DisplayName
 * value from the property map and converts it with ConvertLegacyScript. The result is added under
 * the Expression property of the version 3 class descriptor. The DisplayName entry is left in the
 * map, and the version 3 descriptor is returned for the caller to use.
 */
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using Elravo.ModelFramework.Schema;
using ZenreLio.Scripting;
using System.Collections.Generic;

namespace Elravo.ModelFramework.VersionConverters
{
    /// <summary>
    /// Bound to version 2 of Pin, which matches the version 3 descriptor fetched in Upgrade.
    /// </summary>
    [VersionConverterBindingAttribute(typeof(Pin), 2)]
    public class ScriptPinConverter_V2_V3 : VersionConverter
    {
        public ScriptPinConverter_V2_V3(ushort aClassId, byte aVersion)
          : base(aClassId, aVersion)
        {
        }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            // get new class descriptor
            ClassSchemaDescriptor lNewClassDescriptor = SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, 3);

            PropertySchemaDescriptor lPropDesc;
            PropertySchemaDescriptor lNewPropDesc;

            // need the old prop for the value
            aDescriptor.Properties.TryGetValue(SchemaManager.MakePropertyId((ushort)Pin.PropertyID.DisplayName, (ushort)Pin.PropertyInterfaceID.DisplayName), out lPropDesc);
            // The stored value is cast to string, so DisplayName must hold text in the version 2
            // record.
            var lDisplayNameVal = (string)aProperties[lPropDesc];

            // get new property
            if (!lNewClassDescriptor.Properties.TryGetValue(SchemaManager.MakePropertyId((ushort)Pin.PropertyID.Expression, (ushort)Pin.PropertyInterfaceID.Expression), out lNewPropDesc))
            {
                // Thrown with the class id when version 3 has no Expression property, before the
                // map is changed.
                throw new Elravo.ModelFramework.SchemaSerialization.Snapshot.SnapshotWriterException("Property \"Expression\" not found in class schema of id {0}",
                                                  aDescriptor.Id);
            }

            // add property
            aProperties.Add(lNewPropDesc, ScriptingManager.Instance.ConvertLegacyScript(lDisplayNameVal));

            return lNewClassDescriptor;
        }
    }
}
