namespace ZenreLio.General.ModelCustomization;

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
public class CReferenceStripTraitValue
{
    public const string MaxReferenceCountProperty = "MaxReferenceCount";

    /// <summary>
    /// The schema properties of the model.
    /// </summary>
    public enum Properties
    {
        Value = 1,
        MaxReferenceCount = 2,
    }
}
