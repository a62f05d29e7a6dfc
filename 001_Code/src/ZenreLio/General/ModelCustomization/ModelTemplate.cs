namespace ZenreLio.General.ModelCustomization;

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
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
[ClassId(36)]
public sealed class ModelTemplate : DiagramItem, IModelTemplate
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


    private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
    /// <inheritdoc cref="IModelWithBackgroundColor.BackgroundColorInterfaceSchema"/>
    [TransientModelProperty]
    public override IInterfaceSchema BackgroundColorInterfaceSchema
    {
        get
        {
            return sBackgroundColorInterfaceSchema;
        }
    }

    private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
    /// <inheritdoc cref="IDiagramItem.DiagramItemInterfaceSchema"/>
    [TransientModelProperty]
    public override IInterfaceSchema DiagramItemInterfaceSchema
    {
        get
        {
            return sDiagramItemInterfaceSchema;
        }
    }

    private static IInterfaceSchema sShortIdInterfaceSchema = null;
    /// <inheritdoc cref="IModelWithShortId.ShortIdInterfaceSchema"/>
    [TransientModelProperty]
    public override IInterfaceSchema ShortIdInterfaceSchema
    {
        get
        {
            return sShortIdInterfaceSchema;
        }
    }

    private static IInterfaceSchema sUniqueTechnicalNameInterfaceSchema = null;
    /// <summary>
    /// This is a convenience property allowing for casting-free access to the
    /// contracted properties. See <see cref="IModelWithUniqueTechnicalName"/> for 
    /// more details.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema UniqueTechnicalNameInterfaceSchema
    {
        get
        {
            return sUniqueTechnicalNameInterfaceSchema;
        }
    }
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
    /// <summary>
    /// This is a convenience property allowing for casting-free access to the
    /// contracted properties. See <see cref="IModelWithDisplayName"/> for 
    /// more details.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema
    {
        get
        {
            return sDisplayNameInterfaceSchema;
        }
    }
private static IInterfaceSchema sModelTemplateInterfaceSchema = null;
    /// <summary>
    /// This is a convenience property allowing for casting-free access to the
    /// contracted properties. See <see cref="ModelTemplate"/> for 
    /// more details.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ModelTemplateInterfaceSchema
    {
        get
        {
            return sModelTemplateInterfaceSchema;
        }
    }

    
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ModelTemplate));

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
  

    ///<inheritdoc cref="BusinessModel.DisplayName"/>
    [LocalizedStringModelProperty]
    public override  String DisplayName
    {
        get
        {
            return LocalizationHelper.Instance.GetText(this, "DisplayName");
        }                                      
        set
        {
            // we have to set the string with the localization helper using the current language
            // we must not set it directly with the property
            Custodians.Instance.SettingValue<String>(this, "DisplayName", ((BaseModel)this).DisplayName, value, delegate(String aVal) { LocalizationHelper.Instance.SetText(this, "DisplayName", aVal); }, CustodianPropertyFlag.None);
        }                                       
    }                                              
  
    private String mTechnicalName = String.Empty;

    ///<inheritdoc cref="ModelTemplate.TechnicalName"/>
    public String TechnicalName
    {
        get
        {
            return mTechnicalName;
        }
        
        set
        {
            Custodians.Instance.SettingValue(this, "TechnicalName", mTechnicalName, value, aVal => mTechnicalName = aVal, CustodianPropertyFlag.None);
        }
    }
      
  
    private Elravo.Tools.StaticUtils.TypeInfo mModelType;
    
    /// <inheritdoc cref="ICModelTemplate.ModelType"/>
    public Elravo.Tools.StaticUtils.TypeInfo ModelType
    {
        get
        {
            return mModelType;
        }
        
        set
        {
            Custodians.Instance.SettingValue(this, "ModelType", mModelType, value, aVal => mModelType = aVal, CustodianPropertyFlag.AllowManual);
        }
    }

    private CustodianObservableModelList<FeatureOverride> mFeatures;

    /// <inheritdoc cref="ICModelTemplate.Features"/>
    [UniqueElementsList]
    [ListCustodianFlags(CustodianListCollectionFlag.AddRemove | CustodianListCollectionFlag.Insert)]
    public CustodianObservableModelList<FeatureOverride> Features
    {
        get
        {
            return mFeatures;
        }
        set
        {
            Custodians.Instance.SettingValue<CustodianObservableModelList<FeatureOverride>>(this, "Features", mFeatures, value, aVal => mFeatures = aVal, CustodianPropertyFlag.AllowManual);
        }
    }

    private byte[] mIconData = new byte[0];

    /// <inheritdoc cref="ICModelTemplate.IconData"/>
    public byte[] IconData
    {
        get
        {
            return mIconData;
        }
        
        set
        {
            Custodians.Instance.SettingValue(this, "IconData", mIconData, value, aVal => mIconData = aVal, CustodianPropertyFlag.None);
        }
    }

    #region Construction, Disposing 

    /// <summary>
    /// Constructor initializing the members.
    /// </summary>
    public ModelTemplate()
    {
        mFeatures = new CustodianObservableModelList<FeatureOverride>(this, "Features");
    }

    /// <summary>
    /// Frees up memory
    /// </summary>
    public override void Dispose()
    {
        // modules maintain lifetime of owned models
        this.DoInCustodianMode((ModelTemplate mdl) => 
                               {                             
                                   this.mFeatures.ClearAndDispose();
        });

        base.Dispose();
    }

    #endregion
}
