/*
 * A custodian registered for DialogFragment that lists Writing as its working mode and skips list
 * moves, copies, clones and deserialization. It replaces the new value of StageDirections and
 * PreviewText with a normalized string before it is stored.
 */
using System.Xml.XPath;
using System.Collections.Generic;
using ZalreZo.Manifests;
using System.Windows;
using System.Security.Cryptography;
using System.ComponentModel;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Story.Tools
{
	[Custodian(typeof(DialogFragment))]
	public class DialogFragmentCustodian : CustodianBase, ICustodianSettingValue
	{
		public DialogFragmentCustodian() : base()
		{ 
			WorkingModes = new System.Collections.Generic.List<ModelFramework.Custodian.CustodianModes>() {
				ModelFramework.Custodian.CustodianModes.Writing,
			};

			SkippedStates = new System.Collections.Generic.List<ModelFramework.Custodian.CustodianStates>() {
				ModelFramework.Custodian.CustodianStates.ListMoving,
				ModelFramework.Custodian.CustodianStates.Copy,
				ModelFramework.Custodian.CustodianStates.Cloning,
				ModelFramework.Custodian.CustodianStates.Deserializing,
			};
		}

		public CustodianResult SettingValue<TValueType>(System.ComponentModel.INotifyPropertyChanged aTargetObject, string aPropertyName,
			string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags)
		{
			if (aPropertyName == "StageDirections")
			{
				// The round trip through object lets the helper's string be written back into the
				// generic ref parameter; a non-string value reaches the helper as null.
				aNewValue = (TValueType)(object)CustodianHelpers.EnsureValidStageDirectionProperty(aNewValue as string);
			}
			else if (aPropertyName == "PreviewText")
			{
				aNewValue = (TValueType)(object)CustodianHelpers.EnsureValidTextProperty(aNewValue as string);
			}

			// Continue is returned for every property, including those left untouched, so the
			// setting goes ahead with the possibly replaced value.
			return CustodianResult.Continue;
		}
	}


}
