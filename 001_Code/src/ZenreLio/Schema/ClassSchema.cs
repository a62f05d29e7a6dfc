/*
 * A class schema that passes the type, property and interface schemas, id and version straight to
 * the framework base. Its protected constructor limits creation to subclasses.
 */
using System;
using Elravo.ModelFramework.Schema;
using Elravo.Wpf.Framework.Schema;

namespace ZenreLio.Schema
{
	public class ClassSchema : Elravo.Wpf.Framework.Schema.ClassSchema
	{
		protected ClassSchema(Type aType, IPropertySchema[] aProperties, IInterfaceSchema[] aInterfaceSchemas, ushort aId, byte aVersion)
			: base(aType, aProperties, aInterfaceSchemas, aId, aVersion)
		{
		}
		
		public override void SetMetaModel(ModelFramework.MetaData.MetaModelContainer aMetaModel) {
            base.SetMetaModel(aMetaModel);
		}
		
	}
}
