/*
 * Defines a sealed system folder for object templates, with class id 37, version 3 and API
 * property name "ObjectTemplates", which cTechnicalName repeats. Its constructor gives
 * SystemFolder a fixed id and the system name. Type info is looked up once per type during static
 * initialization and then returned by both the instance and the static property.
 */
using System;
using System.Windows;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Utils;
using Elravo.LayeredTraits;

namespace ZenreLio.General.ModelCustomization
{
  [ApiExposedProperty("ObjectTemplates", true)]
	[ClassId(37)]
	[Version(3)]
	public sealed class ModelTemplatesFolder : SystemFolder
  {

    public const string cTechnicalName = "ObjectTemplates";

    public ModelTemplatesFolder()
			:	base(sId, ModelTemplatesFolderSystemName)
		{
		}

    public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{EE1DF1CD-DAA2-43D5-AE37-4B320C917505}"));

    public static readonly string ModelTemplatesFolderSystemName = "ELRAVO_modelTemplatesFolder";

		#region Elravo Editor Only
    //! This part only has meaning if the script is running inside the Elravo:draft Editor.
		[TransientModelPropertyAttribute]
    public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
    {
      get { return sClassSchema; }
    }

    [TransientModelPropertyAttribute]
    public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
    {
      get { return sTypeInfo; }
    }

    [TransientModelPropertyAttribute]
    public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
    {
      get { return sTypeInfo; }
    }

    private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;

    /// <summary>
    /// The typeof argument must name this class, or TypeInfo and StaticTypeInfo would report
    /// another type's info.
    /// </summary>
    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ModelTemplatesFolder));
		#endregion
  }
}
