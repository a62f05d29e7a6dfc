namespace ZenreLio.General.ModelCustomization
{
  public partial class CScriptTraitExpression
  {
    // ICScriptTraitExpression declares no numbered properties yet.
    public enum Properties
    {
    }
  }
}
