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
/// Class defining the business model and its members
/// </summary>
[TransientModel]
[ClassId(43)]
[RunClassConstructorOnStartUp]
public abstract class ReferenceTraitValue : TraitValue, IReferenceTraitValue
{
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


    private static IInterfaceSchema sReferenceTraitValueInterfaceSchema = null;
    /// <inheritdoc cref="IReferenceTraitValue.ReferenceTraitValueInterfaceSchema"/>
    [TransientModelProperty]
    public IInterfaceSchema ReferenceTraitValueInterfaceSchema
    {
        get
        {
            return sReferenceTraitValueInterfaceSchema;
        }
    }

    
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ReferenceTraitValue));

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
  

  
  
  private readonly List<Elravo.Tools.StaticUtils.TypeInfo> mAllowedModelTypes = new List<Elravo.Tools.StaticUtils.TypeInfo>();
    /// <summary>
    /// The types referenced by the value of this trait by default.
    /// </summary>
    public List<Elravo.Tools.StaticUtils.TypeInfo> AllowedModelTypes
    {
        get
        {
            return this.mAllowedModelTypes;
        }
    }
    private readonly List<Elravo.ModelFramework.ModelReference<ModelTemplate>> mAllowedModelTemplates = new List<Elravo.ModelFramework.ModelReference<ModelTemplate>>();
    /// <summary>
    /// The templates referenced by the value of this trait by default.
    /// </summary>
    public List<Elravo.ModelFramework.ModelReference<ModelTemplate>> AllowedModelTemplates
    {
        get
        {
            return this.mAllowedModelTemplates;
        }
    }

    /// <inheritdoc cref="ICReferenceTraitValue.AllowedAssetCategories"/>
    public ZalreZo.Data.FileCategory.Names AllowedAssetCategories
    { 
        get {return (0);} 
    }
    /// <inheritdoc cref="ICReferenceTraitValue.PlaceholderValue"/>
    public string PlaceholderValue
    { 
        get {return string.Empty;} 
    }
    #region Construction

    protected ReferenceTraitValue(ulong aId)
        : base(aId)
    {
    }

    #endregion
}
