namespace ZenreLio.General.ModelCustomization;

using System;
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
/// Class encapsulating all schema classes and their properties. 
/// One subclass contains the properties available to the class described in the 
/// respective module.
/// The extra class hierarchy is required as we have the inheritance hierarchy 
/// on one hand and the schema class/interface hierarchy on the other. 
/// </summary>
public class CModelTemplatesTypedFolder
{
    public const string ModelTypeProperty = "ModelType";

    /// <summary>
    /// The schema properties of the model.
    /// </summary>
    public enum Properties
    {
        ModelType = 1,
    }

    /// <summary>
    /// Gets the property schema for the specified properties of the model. This is the same as calling .GetSchemaProperty() on the model but avoids multiple casting, boxing etc.
    /// </summary>
    /// <param name="aModel">The model to get the property schema from</param>
    /// <param name="aProperty">The schema properties of the model</param>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
        return (aModel as ICModelTemplatesTypedFolder)?.ModelTemplatesTypedFolderInterfaceSchema.Properties[(int)aProperty];
    }
}


/// <summary>
/// Class defining the business model and its members
/// </summary>
[ClassId(38)]
public sealed class ModelTemplatesTypedFolder : SystemFolder, IModelTemplatesTypedFolderEx
{

	/// <summary>
	/// Default constructor
	/// </summary>
	public ModelTemplatesTypedFolder() : base(0, String.Empty)
	{
	}

	public static readonly ulong
		sIdEntities = InstanceIdManager.CreateFixedId(new Guid("{6450714F-8AA7-4DC2-822D-FA681B8CDC39}"));

	public static readonly string
		ModelTemplatesTypedFolderEntitiesSystemName = "ELRAVO_modelTemplatesTypedFolderEntities";

	public static readonly ulong
		sIdFlowFragments = InstanceIdManager.CreateFixedId(new Guid("{7F086333-85CA-4EC5-B14B-D4D83D6F0284}"));

	public static readonly string
		ModelTemplatesTypedFolderFlowFragmentsSystemName = "ELRAVO_modelTemplatesTypedFolderFlowFragments";

	public static readonly ulong
		sIdDialogFragments = InstanceIdManager.CreateFixedId(new Guid("{5773E0E8-DE08-4D92-B939-2040965DCA59}"));

	public static readonly string
		ModelTemplatesTypedFolderDialogFragmentsSystemName = "ELRAVO_modelTemplatesTypedFolderDialogFragments";

	public static readonly ulong
		sIdDialogs = InstanceIdManager.CreateFixedId(new Guid("{AB83A37D-A351-415C-9481-3AAC4A4130CB}"));

	public static readonly string
		ModelTemplatesTypedFolderDialogsSystemName = "ELRAVO_modelTemplatesTypedFolderDialogs";

	public static readonly ulong
		sIdLocations = InstanceIdManager.CreateFixedId(new Guid("{4761C31F-9BEE-4B20-911A-18CCEE1B9652}"));

	public static readonly string
		ModelTemplatesTypedFolderLocationsSystemName = "ELRAVO_modelTemplatesTypedFolderLocations";

	public static readonly ulong
		sIdAssets = InstanceIdManager.CreateFixedId(new Guid("{F5B0AF3C-9784-4DCD-AFCD-76440FA468CC}"));

	public static readonly string
		ModelTemplatesTypedFolderAssetsSystemName = "ELRAVO_modelTemplatesTypedFolderAssets";

	public static readonly ulong
		sIdZones = InstanceIdManager.CreateFixedId(new Guid("{9B0E5420-A866-470E-8FF6-94D79ECA81AC}"));

	public static readonly string
		ModelTemplatesTypedFolderZonesSystemName = "ELRAVO_modelTemplatesTypedFolderZones";

	public static readonly ulong
		sIdPaths = InstanceIdManager.CreateFixedId(new Guid("{A9FE6491-657C-4BA3-BCCA-574142231EF0}"));

	public static readonly string
		ModelTemplatesTypedFolderPathsSystemName = "ELRAVO_modelTemplatesTypedFolderPaths";

	public static readonly ulong
		sIdSpots = InstanceIdManager.CreateFixedId(new Guid("{45FFF8D9-A4F4-4063-8836-540539D8AC42}"));

	public static readonly string
		ModelTemplatesTypedFolderSpotsSystemName = "ELRAVO_modelTemplatesTypedFolderSpots";

	public static readonly ulong
		sIdLinks = InstanceIdManager.CreateFixedId(new Guid("{AB1A0F5F-1575-495C-B99F-DF9BCF98AE82}"));

	public static readonly string
		ModelTemplatesTypedFolderLinksSystemName = "ELRAVO_modelTemplatesTypedFolderLinks";

	public static readonly ulong
		sIdLocationTexts = InstanceIdManager.CreateFixedId(new Guid("{BC8E92B0-395D-4B3F-B902-AC9B95869CFA}"));

	public static readonly string
		ModelTemplatesTypedFolderLocationTextsSystemName = "ELRAVO_modelTemplatesTypedFolderLocationTexts";

	public static readonly ulong
		sIdLocationImages = InstanceIdManager.CreateFixedId(new Guid("{C995D9ED-06B0-4AED-BCC5-FE9B111DDCD4}"));

	public static readonly string
		ModelTemplatesTypedFolderLocationImagesSystemName = "ELRAVO_modelTemplatesTypedFolderLocationImages";

	public static readonly ulong
		sIdHubs = InstanceIdManager.CreateFixedId(new Guid("{625D6A41-C90A-4F43-B31B-1080E282D1BE}"));

	public static readonly string
		ModelTemplatesTypedFolderHubsSystemName = "ELRAVO_modelTemplatesTypedFolderHubs";

	public static readonly ulong
		sIdJumps = InstanceIdManager.CreateFixedId(new Guid("{BE6E5825-D3E8-49D5-99BD-1BA543CC09FF}"));

	public static readonly string
		ModelTemplatesTypedFolderJumpsSystemName = "ELRAVO_modelTemplatesTypedFolderJumps";

	public static readonly ulong
		sIdConditions = InstanceIdManager.CreateFixedId(new Guid("{29C23C15-D94A-4318-AC50-8B996ECA972F}"));

	public static readonly string
		ModelTemplatesTypedFolderConditionsSystemName = "ELRAVO_modelTemplatesTypedFolderConditions";

	public static readonly ulong
		sIdOutcomes = InstanceIdManager.CreateFixedId(new Guid("{CA4CD00C-6CDC-408E-82B7-B4167D257426}"));

	public static readonly string
		ModelTemplatesTypedFolderOutcomesSystemName = "ELRAVO_modelTemplatesTypedFolderOutcomes";

	public static readonly ulong
		sIdNotes = InstanceIdManager.CreateFixedId(new Guid("{73FCC7A6-D6E2-49DE-898C-B7204E9255F6}"));

	public static readonly string
		ModelTemplatesTypedFolderNotesSystemName = "ELRAVO_modelTemplatesTypedFolderNotes";

	public static readonly ulong
		sIdTextObjects = InstanceIdManager.CreateFixedId(new Guid("{C66DCAD1-1716-448A-BF0E-8188E4E072FF}"));

	public static readonly string
		ModelTemplatesTypedFolderTextObjectsSystemName = "ELRAVO_modelTemplatesTypedFolderTextObjects";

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


private static IInterfaceSchema sModelTemplatesTypedFolderInterfaceSchema = null;
    /// <summary>
    /// This is a convenience property allowing for casting-free access to the
    /// contracted properties. See <see cref="IModelTemplatesTypedFolder"/> for 
    /// more details.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ModelTemplatesTypedFolderInterfaceSchema
    {
        get
        {
            return sModelTemplatesTypedFolderInterfaceSchema;
        }
    }

    
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ModelTemplatesTypedFolder));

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
  
    private Elravo.Tools.StaticUtils.TypeInfo mModelType;

    /// <inheritdoc cref="ICModelTemplatesTypedFolder.ModelType"/>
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
}
