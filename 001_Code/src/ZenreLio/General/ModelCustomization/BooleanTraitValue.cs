/*
 * Defines the boolean trait value model with a fixed instance id, class id 27, and transient
 * status. Its constructor registers the mandatory-value validator in custodian mode. The schema
 * and type info it exposes are held in static fields shared by all instances.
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
  [RunClassConstructorOnStartUp]
  [ClassId(27)]
  [TransientModel]
  public class BooleanTraitValue : TraitValue, IBooleanTraitValue, ICBooleanTraitValue
  {
    #region Members

    /// <summary>
    /// Derived from a fixed GUID, so every BooleanTraitValue instance is created with the same id.
    /// </summary>
    public static readonly UInt64 sId = InstanceIdManager.CreateFixedId(new Guid("{B2CF3634-9BBE-4c00-95C9-06D04F116F79}"));

    static private IClassSchema sClassSchema = null;
    static private IInterfaceSchema sBooleanTraitValueInterfaceSchema = null;
		

		#endregion

		#region Constructors
      public BooleanTraitValue()
          : base(sId)
      { this.DoInCustodianMode<BooleanTraitValue>((mdl) =>
      {
	  		// The validator list is changed inside DoInCustodianMode rather than directly.
	  		ValidatorTypes.AddRange(new TypeInfo[]{TypeInfoManager.GetTypeInfo(typeof(TraitMandatoryValueValidator))});
      }); }

		#endregion

		#region Properties

        [TransientModelProperty]
        public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public IInterfaceSchema BooleanTraitValueInterfaceSchema { get { return sBooleanTraitValueInterfaceSchema; } }

    /// <value>
    /// <see cref="IBooleanTraitValue.Value"/>.
    /// </value>
    public bool Value
    {
        get { return false; }
    }

    /// <value>
    /// <see cref="IBooleanTraitValue.DisplayAsCombobox"/>.
    /// </value>
    public bool DisplayAsCombobox
    {
        get { return false; }
    }

		#endregion

		#region Methods

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo ; } }
        /// <summary>
        /// Resolved once for the class. The instance and static properties return the same object.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(BooleanTraitValue));

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo ; } }

		#endregion
  }
}
