/*
 * Upgrades Namespace records from version 1 to 2. The property map entry with property id 1 and
 * interface id 118 is removed with no replacement, and the version 2 class descriptor is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.SchemaSerialization.Versioning;
using ZenreLio.Scripting;

namespace ZenreLio.Story.VersionConverters
{
    [VersionConverterBindingAttribute(typeof(Namespace), 1)]
    public class Namespace_V1_V2 : VersionConverter
    {
        public Namespace_V1_V2(ushort aClassId, byte aVersion)
          : base(aClassId, aVersion)
        { }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            ClassSchemaDescriptor lNewClassDescriptor = SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, 2);

            // Unlike the global variables upgrade, the value is dropped and not moved to a new
            // key.
            var lBelongsToOldId = aProperties.FirstOrDefault(aId => aId.Key.Id == 1 && aId.Key.InterfaceId == 118);
            aProperties.Remove(lBelongsToOldId.Key);

            return lNewClassDescriptor;
        }
    }
}
