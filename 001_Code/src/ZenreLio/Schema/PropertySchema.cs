/*
 * A property schema that passes the class and interface property infos and their ids to the
 * framework base.
 */
using System.Reflection;
using Elravo.Wpf.Framework.Schema;
using System.Security.Policy;

namespace ZenreLio.Schema
{
	public class PropertySchema : Elravo.Wpf.Framework.Schema.PropertySchema
	{
		public PropertySchema(PropertyInfo aClassPropertyInfo, PropertyInfo aPropertyInfo, ushort aClassId, ushort aInterfaceId)
			: base(aClassPropertyInfo, aPropertyInfo, aClassId, aInterfaceId)
		{
			
			// Passing true also returns attributes inherited by the class property.
			object[] lPropertyAttributes = aClassPropertyInfo.GetCustomAttributes(true);
			foreach (object lAttribute in lPropertyAttributes)
			{
			}
		}
	}
}
