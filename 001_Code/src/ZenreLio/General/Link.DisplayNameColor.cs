/*
 * Adds the DisplayNameColor property to Link, starting as white. Reads come straight from the
 * backing field. Writes go to the shared custodian along with the old and new values, so the field
 * changes only through the callback passed there.
 */
namespace ZenreLio.General

{
  using ZenreLio.General.ModelCustomization;
  using Elravo.ModelFramework;
  using Elravo.ModelFramework.Custodian;
  using Elravo.ModelFramework.Schema;
  using Elravo.ModelFramework.Types;
  using ZenreLio.Worlds;
	using Elravo.ModelFramework.Attributes;
  using Elravo.ModelFramework.Messaging;
  using Elravo.Tools.Messages;
  using Linq = System.Linq;
  using Elravo.Unity.QueryableModels.Playnow;
  using Elravo.ModelFramework.Localization;
	using ZalreZo;
  using Elravo.ModelFramework.Exceptions;
  using ZenreLio.Tools;
  using Elravo.ModelFramework.Collections;
  using Elravo.Tools.StaticUtils;
  using Elravo.Localization;
  using System.Windows.Media;
  
  public partial class Link
  {
    /// <summary>
    /// The full names are needed because the framework Color type and System.Windows.Media.Color
    /// are both brought in by the using directives, so a bare Color would be ambiguous.
    /// </summary>
    private Elravo.ModelFramework.Types.Color mDisplayNameColor = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);

    [ApiExposedProperty]
    public Elravo.ModelFramework.Types.Color DisplayNameColor
    {
      get
      {
        return this.mDisplayNameColor;
      }
      set
      {
        Custodians.Instance.SettingValue<Elravo.ModelFramework.Types.Color>(this, "DisplayNameColor", this.mDisplayNameColor, value, aVal => this.mDisplayNameColor = aVal);
      }
    }
  }
}
