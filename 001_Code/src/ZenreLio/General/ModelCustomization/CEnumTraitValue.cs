/*
 * Pairs the enum trait value model with a helper class. CEnumTraitValue maps its Properties enum
 * values to indexes in the interface schema's property list and supplies property-name constants.
 * EnumTraitValue, class id 30 with a fixed id, registers seven validators for mandatory values and
 * for definition entries in custodian mode. It stores only Definition, which it releases on
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.Model.Serialization;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Tools.IDs;
using ZalreZo.Bootstrapping;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Tap;

namespace ZenreLio.General.ModelCustomization
{
  public class CEnumTraitValue
  {
    #region Members

    public const string DefinitionProperty = "Definition";
    public const string IsLocalizedProperty = "IsLocalized";
    public const string SortModeProperty = "SortMode";

    #endregion

    #region Methods

    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      var iet = aModel as ICEnumTraitValue;
      // The enum value is used directly as the index, so Definition reads index 2. Models not
      // implementing ICEnumTraitValue give null.
      return iet != null ? iet.EnumTraitValueInterfaceSchema.Properties[(int) aProperty] : null;
    }

    #endregion

    public enum Properties
    {
      Value = 1,
      Definition = 2,
      IsLocalized = 3,
      SortMode = 4
    }
  }
}

namespace ZenreLio.General.ModelCustomization
{
  [RunClassConstructorOnStartUp]
  [ClassId(30)]
  [TransientModel]
  public class EnumTraitValue : TraitValue, IEnumTraitValue, ICEnumTraitValue
  {
    #region Members

    /// <summary>
    /// Derived from a fixed GUID, so all instances share this id.
    /// </summary>
    public static readonly UInt64 sId = InstanceIdManager.CreateFixedId(new Guid("{30A46EEC-0BA9-4C36-B8B9-DF040AD8DFFD}"));

    static private IClassSchema sClassSchema = null;
    static private IInterfaceSchema sEnumTraitValueInterfaceSchema = null;
		private EnumTraitValueDefinition mDefinition;
		

		#endregion

		#region Constructors
      public EnumTraitValue()
          : base(sId)
      { this.DoInCustodianMode<EnumTraitValue>((mdl) =>
      {
	  		// Covers a mandatory value, plus uniqueness and non-emptiness of display and technical
	  		// names, technical-name format, and uniqueness of values within the definition.
	  		ValidatorTypes.AddRange(new TypeInfo[]{TypeInfoManager.GetTypeInfo(typeof(TraitMandatoryValueValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionUniqueDisplayNamesValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionNonEmptyDisplayNamesValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionUniqueTechnicalNamesValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionTechnicalNamesFormatValidator)),TypeInfoManager.GetTypeInfo(typeof(TraitEnumValueDefinitionUniqueValuesValidator))});
      }); }

		#endregion

		#region Properties

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public IInterfaceSchema EnumTraitValueInterfaceSchema { get { return sEnumTraitValueInterfaceSchema; } }

    /// <value>
		/// <see cref="IEnumTraitValue.Value"/>.
		/// </value>
		public Int32 Value
		{
			get { return -1; }
		}

		/// <value>
		/// <see cref="IEnumTraitValue.Definition"/>.
		/// </value>
		public EnumTraitValueDefinition Definition
		{
			get { return mDefinition; }
			// Assignment goes through the custodian with the name "Definition" and the
			// NoTransactionsNeeded flag, and the field is written by the callback.
			set { Custodians.Instance.SettingValue(this, "Definition", mDefinition, value, val => mDefinition = val, CustodianPropertyFlag.NoTransactionsNeeded); }
		}

		/// <value>
		/// <see cref="IEnumTraitValue.IsLocalized"/>.
		/// </value>
		public bool IsLocalized
		{
			get { return false; }
		}

		/// <value>
		/// <see cref="IEnumTraitValue.SortMode"/>.
		/// </value>
		public EnumTraitSortMode SortMode
		{
    get { return EnumTraitSortMode.BySortIndex ; }
		}

		#endregion

		#region Methods

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo ; } }
        /// <summary>
        /// Resolved once per class and shared by the instance and static properties.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(EnumTraitValue));

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo ; } }

    public override void Dispose()
		{
        // The definition is released before base disposal runs.
        mDefinition.WrappedDispose();
  			base.Dispose();
		}
		
		#endregion
  }
}
