/*
 * Defines a sealed system folder model for features, with class id 34 and API property name
 * "Features", the same text as cTechnicalName. Its parameterless constructor passes a fixed id and
 * the system name to the SystemFolder base. The editor-only getters return static fields, so every
 * instance reports the same schema and type info.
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
  [ClassId(34)]
  [ApiExposedProperty("Features", true)]
	public sealed class FeaturesFolder : SystemFolder, IFeaturesFolder
  {

    public const string cTechnicalName = "Features";

    public FeaturesFolder()
			:	base(sId, FeaturesFolderSystemName)
		{
		}

    /// <summary>
    /// Static field initializers run before the first constructor call, so this value is ready when
    /// the constructor passes it to the base, even though it is declared below the constructor.
    /// </summary>
    public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{29804873-32A7-4654-9267-F556865061EB}"));

    public static readonly string FeaturesFolderSystemName = "ELRAVO_featuresFolder";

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

    /// <summary>
    /// ClassSchema returns whatever this field holds; it starts as null and no member of this class
    /// assigns it.
    /// </summary>
    private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;

    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeaturesFolder));
		#endregion
  }
}
