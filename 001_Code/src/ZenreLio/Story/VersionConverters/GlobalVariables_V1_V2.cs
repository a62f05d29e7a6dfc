/*
 * Upgrades GlobalVariablesFolder records from version 1 to 2. The value of property id 1 under
 * interface id 118 is moved to the entry for property id 1 under interface id 13, and the old
 * entry is deleted. Upgrade returns the version 2 class descriptor.
 */
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using ZenreLio.Scripting;

namespace ZenreLio.Story.VersionConverters
{
    [VersionConverterBindingAttribute(typeof(GlobalVariablesFolder), 1)]
    public class GlobalVariables_V1_V2 : VersionConverter
    {
        public GlobalVariables_V1_V2(ushort aClassId, byte aVersion)
          : base(aClassId, aVersion)
        { }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            ClassSchemaDescriptor lNewClassDescriptor = SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, 2);

            var lBelongsToOldId = aProperties.FirstOrDefault(aId => aId.Key.Id == 1 && aId.Key.InterfaceId == 118);
            var lBelongsToNewId = aProperties.FirstOrDefault(aId => aId.Key.Id == 1 && aId.Key.InterfaceId == 13);
            // The target key is looked up in the same map, so this overwrites that entry's value
            // with the old one.
            aProperties[lBelongsToNewId.Key]   = lBelongsToOldId.Value;
            // The old value is already held in lBelongsToOldId, so removing its key afterwards
            // loses nothing.
            aProperties.Remove(lBelongsToOldId.Key);

            return lNewClassDescriptor;
        }
    }
}
