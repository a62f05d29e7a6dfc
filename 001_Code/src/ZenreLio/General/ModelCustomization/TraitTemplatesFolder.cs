/*
 * Defines a sealed system folder for property templates, with class id 55 and API property name
 * "PropertyTemplates", which cTechnicalName repeats. Unlike ModelTemplatesFolder and RootFolder,
 * it carries no Version attribute. Its constructor gives SystemFolder a fixed id and the system
 * name, and the schema and type info getters return static fields shared by every instance.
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
  [ApiExposedProperty("PropertyTemplates", true)]
	[ClassId(55)]
	public sealed class TraitTemplatesFolder : SystemFolder
  {

    public const string cTechnicalName = "PropertyTemplates";

    public TraitTemplatesFolder()
			:	base(sId, TraitTemplatesFolderSystemName)
		{
		}

    /// <summary>
    /// Built from a GUID literal, so each instance passes the same value to the base. It is set
    /// during static initialization, before the first constructor call.
    /// </summary>
    public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{D3EF9E59-E9A1-481A-8475-3EE8D253C25F}"));

    public static readonly string TraitTemplatesFolderSystemName = "ELRAVO_traitTemplatesFolder";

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

    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TraitTemplatesFolder));
		#endregion
  }
}
