/*
 * Gives Link the OwnSectionSettings member that IModelWithOwnSectionSettings requires, starting as
 * the shared DefaultOwnSectionSettings object. Writes go through the custodian, and its callback
 * normalises the value before storing it.
 */
namespace ZenreLio.General
{
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Schema;
	using ZalreZo;
	using Elravo.ModelFramework.Attributes;
	using ZenreLio.General.ModelCustomization;
	using System;
	using Elravo.ModelFramework.Messaging;
	using Elravo.Tools.Messages;
	using Elravo.ModelFramework.Utils;
	using Elravo.ModelFramework.Custodian;
	using Elravo.ModelFramework.Types;
	using ZenreLio.Worlds;
	using ZenreLio.Notes;
	using ZenreLio.Tools;
	using Elravo.ModelFramework.Serialization;
	using Elravo.Tools.StaticUtils;
	using Elravo.Serialization;
	using Elravo.ModelFramework.Localization;
	using System.Windows;
	using Elravo.ModelFramework.Interfaces;
  
	public partial class Link : IModelWithOwnSectionSettings
	{
		private ZenreLio.Notes.OwnSectionSettings mOwnSectionSettings = ZenreLio.Notes.OwnSectionSettings.DefaultOwnSectionSettings;

		public ZenreLio.Notes.OwnSectionSettings OwnSectionSettings
		{
			get
			{
				return mOwnSectionSettings;
			}
			set
			{
				// When the incoming value equals the default, the shared DefaultOwnSectionSettings
				// instance is stored instead. A Link whose settings match the default therefore
				// holds that same default object, not an equal copy.
				Custodians.Instance.SettingValue<ZenreLio.Notes.OwnSectionSettings>(this, "OwnSectionSettings", mOwnSectionSettings, value, aVal => mOwnSectionSettings = (aVal.Equals(OwnSectionSettings.DefaultOwnSectionSettings)? OwnSectionSettings.DefaultOwnSectionSettings : aVal));
			}
		}
	}
}
