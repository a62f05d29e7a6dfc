namespace ZenreLio.General
{
		using System;
  using ZenreLio.Assets;
  using ZenreLio.Entities;
  using ZenreLio.Journeys;
  using ZenreLio.Notes;
  using ZenreLio.Story;
  using ZenreLio.Worlds;
  using Elravo.ModelFramework;
  
  public static class CommonConsts
  {
    #region Referencing Contexts

    public static class ReferencingContexts
    {
      public const string ModelCustomizationName = "ModelCustomization";
      public const int ModelCustomization = 1;

      public const string ModelCustomizationAllowedTypesName = "ModelCustomizationAllowedTypes";
      public const int ModelCustomizationAllowedTypes = ModelCustomization + 1;

      public const int Count = 1;
    }

    #endregion
    
    #region Constants

    /// <summary>
    /// Language id under which texts that are not localized are stored (the invariant culture's).
    /// </summary>
    public static readonly int sUnlocalizedStringLanguageId = System.Globalization.CultureInfo.InvariantCulture.LCID;

    /// <summary>
    /// Represents referencable types list
    /// </summary>
    public const string ReferenceableTypesFilter =
      "FlowFragment,Dialog,DialogFragment,Hub,Jump,Entity,Location,Spot,Zone,Path,Link,Document,TextObject,Journey,Asset,Condition,Outcome,LocationText,LocationImage";

    public const string ReferenceableTypesFilterForLink =
      "FlowFragment,Dialog,DialogFragment,Hub,Entity,Location,Spot,Zone,Path,Document,TextObject,Journey,Asset,Condition,Outcome,LocationText,LocationImage";

    public const string ReferenceableTypesFilterForJump =
      "FlowFragment,Dialog,DialogFragment,Hub,Condition,Outcome";

    public const string TechNamePrefixUserFolder = "Ufo";

    public const float AttachmentsStripDefaultSplitHeight = 100;
    public const float DialogSplitterOffset = 70;
    public const float FlowFragmentSplitterOffset = 70;
    
    public const double DiagramItemMinHeight = 100;
    public const double DiagramItemMinWidth = 200;
    
    /// <summary>
    /// Represent array of referencable types.
    /// </summary>
    public static readonly Type[] ReferencableTypes = new Type[]
      {
        typeof(FlowFragment),
        typeof(Dialog),
        typeof(DialogFragment),
        typeof(Hub),
        typeof(Jump),
        typeof(Entity),
        typeof(Location),
        typeof(Spot),
        typeof(Zone),
        typeof(Path),
        typeof(Link),
        typeof(Document),
        typeof(TextObject),
        typeof(Journey),
        typeof(Asset),
        typeof(Condition),
        typeof(Outcome),
        typeof(LocationText),
        typeof(LocationImage)
      };

    /// <summary>
    /// Represents the ordered list of referencable types.
    /// </summary>
    public static readonly Type[] OrderedReferencableTypes = new Type[]
      {
        typeof(FlowFragment),
        typeof(Dialog),
        typeof(DialogFragment),
        typeof(Condition),
        typeof(Outcome),
        typeof(Hub),
        typeof(Jump),
        typeof(Entity),
        typeof(Location),
        typeof(Link),
        typeof(Path),
        typeof(Spot),
        typeof(Zone),
        typeof(LocationText),
        typeof(LocationImage),
        typeof(Document),
        typeof(TextObject),
        typeof(Journey),
        typeof(Asset)
      };

    public static readonly Type[] ReferencableTypesForLink = new Type[]
      {
        typeof(FlowFragment),
        typeof(Dialog),
        typeof(DialogFragment),
        typeof(Hub),
        typeof(Entity),
        typeof(Location),
        typeof(Spot),
        typeof(Zone),
        typeof(Path),
        typeof(Document),
        typeof(TextObject),
        typeof(Journey),
        typeof(Asset),
        typeof(Condition),
        typeof(Outcome),
        typeof(LocationText),
        typeof(LocationImage)
      };
    
    public static readonly Type[] ReferencableTypesForJump = new Type[]
      {
        typeof(FlowFragment),
        typeof(Dialog),
        typeof(DialogFragment),
        typeof(Hub),
        typeof(Condition),
        typeof(Outcome)
      };

    #endregion
  }
  
  #region Cusom Attributes

  /// <summary>
  /// Referenceable models type constraint attribute that work wit FindModel dialog.
  /// Uses  CommonType.ReferencableTypes array.
  /// </summary>
  public class ModelDependencyReferenceableTypesConstraintAttribute : ModelDependencyTypeConstraintAttribute
  {
    public ModelDependencyReferenceableTypesConstraintAttribute()
      : base(CommonConsts.ReferencableTypes)
    {
    }
  }
  
  /// <summary>
  /// Referenceable models type constraint attribute that work wit FindModel dialog.
  /// Uses  CommonConsts.ReferencableTypesForLink array, i.e. the referencable types without Jump and Link.
  /// </summary>
  public class ModelDependencyReferenceableTypesForLinkConstraintAttribute : ModelDependencyTypeConstraintAttribute
  {
    public ModelDependencyReferenceableTypesForLinkConstraintAttribute()
      : base(CommonConsts.ReferencableTypesForLink)
    {
    }
  }
  
  /// <summary>
  /// Referenceable models type constraint attribute that work with FindModel dialog.
  /// Uses  CommonConsts.ReferencableTypesForJump array, i.e. only flow nodes (FlowFragment, Dialog, DialogFragment, Hub, Condition, Outcome).
  /// </summary>
  public class ModelDependencyReferenceableTypesForJumpConstraintAttribute : ModelDependencyTypeConstraintAttribute
  {
    public ModelDependencyReferenceableTypesForJumpConstraintAttribute()
      : base(CommonConsts.ReferencableTypesForJump)
    {
    }
  }

  #endregion
}
