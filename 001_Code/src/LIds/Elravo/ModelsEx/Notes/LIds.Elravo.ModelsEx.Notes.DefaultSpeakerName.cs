/*
 * Declares one Caption constant whose value is its qualified name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.Notes
{
	public  static  partial  class  DefaultSpeakerName
	{
		public const  string  Caption = "Elravo.ModelsEx.Notes.DefaultSpeakerName.Caption";

	}

}
