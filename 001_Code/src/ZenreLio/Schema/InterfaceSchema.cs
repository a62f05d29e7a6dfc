/*
 * Forwards the type, property schemas and class id unchanged to the framework InterfaceSchema. It
 * can be created only by subclasses.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Schema
{
	public class InterfaceSchema : Elravo.Wpf.Framework.Schema.InterfaceSchema
	{
		protected InterfaceSchema(Type aArg, IPropertySchema[] aProperties, UInt16 aClassId)
			: base(aArg, aProperties, aClassId)
		{
		}
	}
}
