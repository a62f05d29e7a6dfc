namespace ZenreLio.General.ModelCustomization;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo;
using ZalreZo.Bootstrapping;
using ZalreZo.Data;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.FactoryHelpers;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Utils.CData;
using Elravo.ModelFramework.ViewAttributes;


//------------------------------
// Auto-generated code, do not edit
// 

/// <summary>
/// Class encapsulating all schema classes and their properties. 
/// One subclass contains the properties available to the class described in the 
/// respective module.
/// The extra class hierarchy is required as we have the inheritance hierarchy 
/// on one hand and the schema class/interface hierarchy on the other. 
/// </summary>
public class CReferenceSlotTraitValue
{
    /// <summary>
    /// The schema properties of the model.
    /// </summary>
    public enum Properties
    {
        Value = 1,
    }
}


/// <summary>
/// Class defining the business model and its members
/// </summary>
[ClassId(41)]
[TransientModel]
public class ReferenceSlotTraitValue : ReferenceTraitValue, IReferenceSlotTraitValue
{
    /// <summary>
    /// The unique fixed id of the model
    /// </summary>       
    public static readonly ulong
	    sId = InstanceIdManager.CreateFixedId(new Guid("{DB866C5E-F12E-4FC0-B007-60254D8AC390}"));

    /// <summary>
    /// Constructor initializing the members to default values.
    /// </summary>
    public ReferenceSlotTraitValue()
        : base(sId)
    {
        this.DoInCustodianMode((ReferenceSlotTraitValue mdl) =>
            {
                this.ValidatorTypes.AddRange(new TypeInfo[] { TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitMandatoryReferenceSlotValueValidator)), TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitReferenceSlotValueTypeConstraintValidator)), TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitReferenceSlotValueAssetMimeTypeConstraintValidator)), TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitReferenceSlotValueModelTemplateConstraintValidator)) });
            }
        );
    }

    private static IClassSchema sClassSchema = null;
    /// <inheritdoc cref="IModelBase.ClassSchema"/>
    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
        get
        {
            return sClassSchema;
        }
    }


    private static IInterfaceSchema sReferenceSlotTraitValueInterfaceSchema = null;
    /// <inheritdoc cref="IReferenceSlotTraitValue.ReferenceSlotTraitValueInterfaceSchema"/>
    [TransientModelProperty]
    public IInterfaceSchema ReferenceSlotTraitValueInterfaceSchema
    {
        get
        {
            return sReferenceSlotTraitValueInterfaceSchema;
        }
    }

    
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ReferenceSlotTraitValue));

    /// <inheritdoc cref="ElravoBaseObject.TypeInfo"/>
    [TransientModelProperty]
    public override TypeInfo TypeInfo
    {
        get
        {
            return sTypeInfo;
        }
    }

    /// <summary>
    /// Type meta information about a source code construct.
    /// </summary>
    /// <remarks>
    /// 'Hides' other member in the class hierarchy
    /// Allow access without having an instance
    /// 'Shadows'?
    /// </remarks>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo
    {
      get
      {
        return sTypeInfo;
      }
    } //lint !e1066
  
    private Elravo.ModelFramework.ModelDependency mValue;

    /// <inheritdoc cref="ICReferenceSlotTraitValue.Value"/>
    public Elravo.ModelFramework.ModelDependency Value
    {
        get
        {
            return mValue;
        }
        
        set
        {
            Custodians.Instance.SettingValue(this, "Value", mValue, value, aVal => mValue = aVal, CustodianPropertyFlag.AllowManual);
        }
    }


    #region Construction, Disposing

    /// <inheritdoc cref="IBaseModelBase.Dispose"/>
    public override void Dispose()
    {
        this.mValue.WrappedDispose();
        base.Dispose();
    }

    #endregion
}
