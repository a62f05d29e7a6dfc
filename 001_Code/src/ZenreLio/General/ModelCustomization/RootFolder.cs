/*
 * Defines the sealed root system folder for object customization, with class id 44, version 2 and
 * API property name "ObjectCustomization", the same text as cTechnicalName. Like the other system
 * folders, its constructor hands a fixed id built from a constant GUID, plus the system name, to
 * SystemFolder. ClassSchema and TypeInfo read static fields, so every instance reports the same
 * values.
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
	
	[Version(2)]
	[ClassId(44)]
  [ApiExposedProperty("ObjectCustomization", true)]
	public sealed class RootFolder : SystemFolder
  {

    public const string cTechnicalName = "ObjectCustomization";

    public RootFolder()
			:	base(sId, RootFolderSystemName)
		{
		}

    public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{033E56CE-997D-4A76-B527-8E507AED0930}"));

    public static readonly string RootFolderSystemName = "ELRAVO_modelCustomizationRootFolder";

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
    /// ClassSchema returns this field; it starts as null and no member of this class assigns it.
    /// </summary>
    private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema = null;

    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(RootFolder));
		#endregion
  }
}
