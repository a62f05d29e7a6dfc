/*
 * Declares one Description constant whose value repeats its qualified name without the LIds
 * segment.
 */
namespace LIds.Elravo.ModelsEx.PresentationDialogs
{
	public  static  partial  class  ClearMethodReturnValues
	{
		public const  string  Description = "Elravo.ModelsEx.PresentationDialogs.ClearMethodReturnValues.Description";

	}

}
