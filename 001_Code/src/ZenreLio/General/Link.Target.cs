/*
 * Declares the Target reference of Link, plus CLink, which finds Target's schema entry.
 * CLink.GetProperty returns null for models that do not implement ICLink; otherwise it indexes
 * LinkInterfaceSchema.Properties. Link.Target holds a ModelDependency and sends writes through the
 * custodian under the CLink.TargetProperty name.
 */
namespace ZenreLio.General

{
	using ZenreLio.General.ModelCustomization;
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Custodian;
	using Elravo.ModelFramework.Schema;
	using Elravo.ModelFramework.Types;
	using ZenreLio.Worlds;
	using Elravo.ModelFramework.Attributes;
	using Elravo.ModelFramework.Messaging;
	using Elravo.Tools.Messages;
	using Linq = System.Linq;
	using Elravo.Unity.QueryableModels.Playnow;
	using Elravo.ModelFramework.Localization;
	using ZalreZo;
	using Elravo.ModelFramework.Exceptions;
	using ZenreLio.Tools;
	using Elravo.ModelFramework.Collections;
	using Elravo.Tools.StaticUtils;
	using Elravo.Localization;

  public static class CLink
  {
    public const string TargetProperty = "Target";

    public static PropertySchema GetProperty(BaseModel aModel)
    {
      ICLink link = aModel as ICLink;
      // Properties.Target casts to 1, so the lookup reads Properties[1] of the link's interface
      // schema.
      return link == null ? null : (PropertySchema)link.LinkInterfaceSchema.Properties[(int)Properties.Target];
    }

    public enum Properties
    {
      Target = 1,
    }
  }

  public partial class Link : ICLink
  {
    /// <summary>
    /// Released by Link.Dispose, which also sets Target to null through the setter.
    /// </summary>
    private Elravo.ModelFramework.ModelDependency mTarget;

    [ApiExposedProperty]
    [AttachedCustodian(typeof(AttachedIndirectRaisingUndoRedoCustodianDisplayNameColor))]
    [ModelDependencyReferenceableTypesForLinkConstraint]
    public Elravo.ModelFramework.ModelDependency Target
    {
      get
      {
        return this.mTarget;
      }
      set
      {
        Custodians.Instance.SettingValue<ModelDependency>(this, CLink.TargetProperty, this.mTarget, value, aVal => this.mTarget = aVal);
      }
    }
  }
}
