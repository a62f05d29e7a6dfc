/*
 * Gives Link the FeatureStorage member that IModelWithFeatureStorage requires. Writes go through
 * the custodian with the UndoRedoEnabled flag. Link.Dispose disposes the current storage and sets
 * the property back to null through this same setter.
 */
namespace ZenreLio.General
{
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Schema;
	using ZalreZo;
	using Elravo.ModelFramework.Attributes;
	using ZenreLio.General.ModelCustomization;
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
  
	public partial class Link : IModelWithFeatureStorage
	{
		/// <summary>
		/// Holds null until something is assigned, so readers must allow for a Link that has no
		/// storage.
		/// </summary>
		private ZenreLio.General.ModelCustomization.FeatureStorage mFeatureStorage;

		public ZenreLio.General.ModelCustomization.FeatureStorage FeatureStorage
		{
			get
			{
				return mFeatureStorage;
			}
			set
			{
				Custodians.Instance.SettingValue<ZenreLio.General.ModelCustomization.FeatureStorage>(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.UndoRedoEnabled);
			}
		}
	}
}
