/*
 * Defines a sealed user folder model for features, with class id 35 and optional technical name
 * "Ufo". It implements the same IFeaturesFolder interface as FeaturesFolder but derives from
 * UserFolder and declares no constructor, so C# supplies a parameterless one that calls the base
 * parameterless constructor. Schema and type info come from static fields shared by all instances.
 */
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
  [HasOptTechnicalName("Ufo")]
  [ClassId(35)]
	public sealed class FeaturesUserFolder : UserFolder, IFeaturesFolder
  {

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
    /// Looked up once, when the class is initialized; both TypeInfo and StaticTypeInfo return this
    /// same object.
    /// </summary>
    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeaturesUserFolder));
		#endregion
  }
}
