/*
 * Gives Link the Selectability mode that IModelWithSelectability requires, exposed to the API and
 * starting as Selectable. The getter returns the field. The setter passes the property name, the
 * current mode, the requested mode and a storing lambda to the custodian, so the field is never
 * assigned directly here.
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
  using Elravo.ModelFramework.Interfaces;
  
	public partial class Link : IModelWithSelectability
	{
		private Elravo.ModelFramework.CSelectability.SelectabilityModes mSelectability = Elravo.ModelFramework.CSelectability.SelectabilityModes.Selectable;

		[ApiExposedProperty]
		public Elravo.ModelFramework.CSelectability.SelectabilityModes Selectability
		{
			get
			{
				return mSelectability;
			}
			set
			{
				Custodians.Instance.SettingValue<Elravo.ModelFramework.CSelectability.SelectabilityModes>(this, "Selectability", mSelectability, value, aVal => mSelectability = aVal);
			}
		}
	}
}
