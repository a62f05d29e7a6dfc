/*
 * Declares one Template constant whose value is its qualified name minus LIds.
 */
namespace LIds.ZenreLio.Story.FlowFragment
{
	public  static  partial  class  PrePopulate
	{
		public const  string  Template = "ZenreLio.Story.FlowFragment.PrePopulate.Template";

	}

}
