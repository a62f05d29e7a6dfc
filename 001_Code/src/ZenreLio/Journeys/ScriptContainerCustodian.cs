/*
 * Reacts to edits of the Expression property on models that carry an expression. When the
 * application runs interactively, it notifies the simulation manager and invalidates the model's
 * hierarchical list entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Utils;
using ZalreZo.Manifests;

namespace ZenreLio.Journeys
{
	[Custodian(typeof(IModelWithExpression))]
	public class ScriptContainerCustodian : CustodianBase, ICustodianSetValue
	{
		public ScriptContainerCustodian()
		{
			WorkingModes = new List<CustodianModes>() { CustodianModes.Interactive, CustodianModes.Runtime, CustodianModes.Migration };
			SkippedStates = new List<CustodianStates> { CustodianStates.ModelCreation, CustodianStates.ModelDestruction, CustodianStates.ModelLoad };
		}

		public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
		{
			// Returns before the property name is checked when the application is not interactive,
			// so the runtime and migration working modes produce no notification.
			if (!ApplicationManifest.Instance.IsInteractive) { return; }
			if (aPropertyName == "Expression")
			{
				SimulationManager.Instance.ExpressionPropertyChanged(aTargetObject as IModelWithExpression);
				HierarchicalListHelper.Invalidate(aTargetObject as BusinessModel);
			}
		}
	}
}
