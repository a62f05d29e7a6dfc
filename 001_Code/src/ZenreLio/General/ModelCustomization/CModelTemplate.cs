using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Exceptions;
using Elravo.ModelFramework.Expressions;
using Elravo.ModelFramework.Expressions.Strings;
using Elravo.ModelFramework.InteractionTools;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.ModelLoading;
using Elravo.ModelFramework.Partitions;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Settings;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.XmlImporter;
using Elravo.ModelFramework.XmlImporter.Utils;
using Elravo.ModelFramework.XmlImporter.XmlImportHandlerArgs;
using Elravo.ModelFramework.Xml;
using Elravo.ModelFramework.Xml.Sequences;
using ZenreLio.General.ModelCustomization.Tools;

namespace ZenreLio.General.ModelCustomization
{
  /// <summary>
  /// Instances of ModelTemplate can be used to add feature overrides or custom features to ModelTypes.
  /// </summary>
  public static class CModelTemplate
  {
    /// <summary>
    /// Names of the schema properties, for use wherever a property name string is expected.
    /// </summary>
    public const string ModelTypeProperty = "ModelType";

    public const string FeaturesProperty = "Features";

    public const string IconDataProperty = "IconData";

    /// <summary>
    /// Returns a property schema of ModelTemplate based on property. May return null in certain situations. 
    /// </summary>
    public static global::Elravo.ModelFramework.Schema.PropertySchema GetProperty(global::Elravo.ModelFramework.BaseModel aModel, Properties aProperty)
    {
      global::ZenreLio.General.ModelCustomization.ICModelTemplate model = aModel as global::ZenreLio.General.ModelCustomization.ICModelTemplate;
      // The null-conditional gives null when the model is not an ICModelTemplate. Otherwise it
      // indexes by the enum value, for example Features gives Properties[2].
      return (global::Elravo.ModelFramework.Schema.PropertySchema)model?.ModelTemplateInterfaceSchema.Properties[(int)aProperty];
    }

    /// <summary>
    /// Possible properties of ModelTemplate.
    /// </summary>
    public enum Properties
    {
      /// <summary>
      /// The numbers are the indices GetProperty uses, so renumbering changes the result.
      /// </summary>
      ModelType = 1,
      Features = 2,
      IconData = 3,
    }
  }
}
