/*
 * A story diagram node for an outcome, carrying a script expression, input and output pin lists,
 * an optional technical name, owned feature storage, and a display name taken either from a stored
 * override or from a cached value derived from the expression. Setters other than the pin lists
 * hand the old and new values to the custodian singleton together with a callback that writes the
 * backing field. Setting Expression or a change to the global script variables clears the
 * display-name cache, which a story helper refreshes when the name is read. The scripting manager
 * subscription is removed before a partition change and restored after it.
 */
using System.Xml.XPath;
using System;
using ZalreZo.Manifests;
using System.Windows;
using System.Security.Cryptography;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Story
{
	[ModelFramework.Attributes.HasOptTechnicalName("Ins")]
	[ModelFramework.Attributes.ApiExposedProperty("Instruction", true)]
	[ModelFramework.Schema.ClassId(163)]
	[Elravo.Tools.StaticUtils.Version(1)]
	public sealed class Outcome : ModelFramework.ConnectableModel, ZenreLio.Story.IOutcome, ModelFramework.IModelWithCalculatedDisplayName, Elravo.Editor.Scripting.IGlobalVariablesModifiedListener
	{
		private ZenreLio.General.ModelCustomization.FeatureStorage mFeatureStorage;
		private ModelFramework.CustodianObservableModelList<ModelFramework.Pin> mInputPins;
		private ModelFramework.CustodianObservableModelList<ModelFramework.Pin> mOutputPins;

		/// <summary>
		/// These pin setters skip the custodian and simply assign the field, then raise
		/// PropertyChanged.
		/// </summary>
		public override ModelFramework.CustodianObservableModelList<ModelFramework.Pin> InputPins
		{
			get
			{
				return this.mInputPins;
			}
			set
			{
				this.mInputPins = value;
				this.RaisePropertyChanged("InputPins", false);
			}
		}

		public override ModelFramework.CustodianObservableModelList<ModelFramework.Pin> OutputPins
		{
			get
			{
				return this.mOutputPins;
			}
			set
			{
				this.mOutputPins = value;
				this.RaisePropertyChanged("OutputPins", false);
			}
		}

		[ModelFramework.Attributes.ApiExposedProperty()]
		[ModelFramework.Attributes.CalculatedModelProperty()]
		[ModelFramework.Attributes.MutableModelProperty()]
		public override string DisplayName
		{
			get
			{
				// When the calculated name is off, the override is returned unchanged, empty or
				// not; otherwise ValidateDisplayNameCache builds the name and is given the
				// override as well.
				if (!this.ShowCalculatedDisplayName)
				{
					return this.DisplayNameOverride;
				}
				return this.ValidateDisplayNameCache();
			}
			set
			{
				// The setter only feeds the override, so the value just written is what the getter
				// returns only when ShowCalculatedDisplayName is false.
				this.DisplayNameOverride = value;
			}
		}

		public string DisplayNameOverride
		{
			get
			{
				return this.mDisplayNameOverride;
			}
			set
			{
				Custodians.Instance.SettingValue<string>(this, "DisplayNameOverride", this.DisplayNameOverride, value, delegate (string aVal)
				{
					this.mDisplayNameOverride = aVal;
				});
				// Placed after SettingValue so the custodian learns of the change to the derived
				// DisplayName after the override it depends on.
				Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
			}
		}

		[ModelFramework.Attributes.ApiExposedProperty()]
		public bool ShowCalculatedDisplayName
		{
			get
			{
				return this.mShowCalculatedDisplayName;
			}
			set
			{
				Custodians.Instance.SettingValue<bool>(this, "ShowCalculatedDisplayName", this.ShowCalculatedDisplayName, value, delegate (bool aVal)
				{
					this.mShowCalculatedDisplayName = aVal;
				});
				// The flag decides which branch the DisplayName getter uses, so flipping it also
				// reports DisplayName as changed.
				Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
			}
		}

		public string OptTechnicalName
		{
			get
			{
				return this.mOptTechnicalName;
			}
			set
			{
				Custodians.Instance.SettingValue<string>(this, "OptTechnicalName", this.mOptTechnicalName, value, delegate (string aVal)
				{
					this.mOptTechnicalName = aVal;
				});
			}
		}

		public string Expression
		{
			get
			{
				return this.mExpression;
			}
			set
			{
				// Clearing the cache first means it is emptied even when the custodian does not
				// invoke the callback that stores the expression.
				this.InvalidateDisplayNameCache();
				Custodians.Instance.SettingValue<string>(this, "Expression", this.mExpression, value, delegate (string aVal)
				{
					this.mExpression = aVal;
				}, CustodianPropertyFlag.ScriptExpression);
			}
		}

		public ZenreLio.General.ModelCustomization.FeatureStorage FeatureStorage
		{
			get
			{
				return this.mFeatureStorage;
			}
			set
			{
				Custodians.Instance.SettingValue<ZenreLio.General.ModelCustomization.FeatureStorage>(this, "FeatureStorage", this.mFeatureStorage, value, delegate (ZenreLio.General.ModelCustomization.FeatureStorage aVal)
				{
					// Given the OwnedModel flag, unlike the string properties; Dispose sets this
					// property to null through this setter.
					this.mFeatureStorage = aVal;
				}, CustodianPropertyFlag.OwnedModel);
			}
		}

		private string mDisplayNameOverride = string.Empty;
		/// <summary>
		/// Empty at first; invalidation sets it to null, and ValidateDisplayNameCache lets the
		/// helper read and replace it by reference.
		/// </summary>
		private string mDisplayNameCache = string.Empty;
		/// <summary>
		/// Defaults to true, so a new outcome starts out showing the calculated name.
		/// </summary>
		private bool mShowCalculatedDisplayName = true;
		private string mOptTechnicalName = string.Empty;
		private string mExpression = string.Empty;

		public Outcome()
		{
			this.mInputPins = new ModelFramework.CustodianObservableModelList<ModelFramework.Pin>(this, "InputPins");
			this.mOutputPins = new ModelFramework.CustodianObservableModelList<ModelFramework.Pin>(this, "OutputPins");
		}

		public void OnGlobalVariablesModified(object aSender, EventArgs aArgs)
		{
			// The cache is cleared synchronously, but the Expression notice is posted to the UI
			// dispatcher at background priority, so it is raised only after higher-priority UI
			// work, with the expression text itself unchanged.
			this.InvalidateDisplayNameCache();
			ApplicationManifest.BeginInvokeUiDispatcher(new Action(delegate
			{
				this.RaisePropertyChanged("Expression", false);
			}), System.Windows.Threading.DispatcherPriority.Background);
		}

		public override void Dispose()
		{
			// The wrapped dispose helper receives the feature storage and a callback that nulls it
			// through the custodian-backed setter, all before base.Dispose runs.
			ModelFramework.Utils.WrappedDisposeMethods.WrappedDispose(this.mFeatureStorage, delegate
			{
				this.FeatureStorage = null;
			});
			base.Dispose();
		}

		public void InvalidateDisplayNameCache()
		{
			this.mDisplayNameCache = null;
		}

		public string ValidateDisplayNameCache()
		{
			// The ref argument gives the helper both the current cache and a place to store a
			// rebuilt one.
			return ZenreLio.Story.Tools.StoryHelper.GetNameForModelWithExpression(this, ref this.mDisplayNameCache, this.DisplayNameOverride);
		}

		protected override void OnPartitionChanging()
		{
			// Paired with OnPartitionChanged, so a move between partitions leaves one handler
			// attached rather than two.
			Elravo.Editor.Scripting.ScriptingManager.Instance.GlobalVariablesModified -= this.OnGlobalVariablesModified;
		}

		protected override void OnPartitionChanged()
		{
			Elravo.Editor.Scripting.ScriptingManager.Instance.GlobalVariablesModified += this.OnGlobalVariablesModified;
		}

		/// <summary>
		/// Like the schema getters that follow, this returns a static field shared by all Outcome
		/// instances, declared null below.
		/// </summary>
		[ModelFramework.Attributes.TransientModelProperty]
		public override ModelFramework.Schema.IClassSchema ClassSchema
		{
			get
			{
				return sClassSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema
		{
			get
			{
				return sDisplayNameInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema CalculatedDisplayNameInterfaceSchema
		{
			get
			{
				return sCalculatedDisplayNameInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema FeatureStorageInterfaceSchema
		{
			get
			{
				return sFeatureStorageInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public override ModelFramework.Schema.IInterfaceSchema DiagramItemInterfaceSchema
		{
			get
			{
				return sDiagramItemInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public override ModelFramework.Schema.IInterfaceSchema ShortIdInterfaceSchema
		{
			get
			{
				return sShortIdInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema OptTechnicalNameInterfaceSchema
		{
			get
			{
				return sOptTechnicalNameInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema ConnectableModelInterfaceSchema
		{
			get
			{
				return sConnectableModelInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema ScriptExpressionInterfaceSchema
		{
			get
			{
				return sScriptExpressionInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public ModelFramework.Schema.IInterfaceSchema OutcomeInterfaceSchema
		{
			get
			{
				return sOutcomeInterfaceSchema;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		[ModelFramework.Attributes.TransientModelProperty]
		public static new Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}
		
		private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sCalculatedDisplayNameInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sFeatureStorageInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sShortIdInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sConnectableModelInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sScriptExpressionInterfaceSchema = null;
		private static ModelFramework.Schema.IInterfaceSchema sOutcomeInterfaceSchema = null;
		private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(Outcome));
	}

}
