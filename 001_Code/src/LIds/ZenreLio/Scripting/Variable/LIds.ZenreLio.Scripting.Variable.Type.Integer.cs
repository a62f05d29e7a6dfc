/*
 * Adds a nested Integer class to partial Type, holding one self-named Caption constant.
 */
namespace LIds.ZenreLio.Scripting.Variable
{
	public  static  partial  class  Type
	{
		public static  partial  class  Integer
		{
			public const  string  Caption = "ZenreLio.Scripting.Variable.Type.Integer.Caption";

		}

	}

}
