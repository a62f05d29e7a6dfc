//------------------------------
// This sourcecode is generated.
// All manual changes will be
// lost when regenerating this
// file. Please change the generation
// template and / or the generator itself.
//------------------------------

using System.Collections.Generic;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.Bootstrapping;

namespace ZenreLio.General.ModelCustomization
{
    using ZenreLio.General.ModelCustomization.Tools;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Localization;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.Utils;
    
    /// <summary>
    /// Property names and schema indexes for reference trait values. The enum values index the
    /// interface schema's Properties and must match their positions.
    /// </summary>
    public class CReferenceTraitValue
    {
        public const string PlaceholderValueProperty = "PlaceholderValue";
        public const string AllowedModelTypesProperty = "AllowedModelTypes";
        public const string AllowedAssetCategoriesProperty = "AllowedAssetCategories";
        public const string AllowedModelTemplatesProperty = "AllowedModelTemplates";
        
        public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
        {
            ICReferenceTraitValue obj = aModel as ICReferenceTraitValue;
            // Returns null when the model does not implement ICReferenceTraitValue.
            return obj == null ? null : obj.ReferenceTraitValueInterfaceSchema.Properties[ (int) aProperty ];
        }
        
        public enum Properties
        {
            PlaceholderValue = 2,
            AllowedModelTypes = 3,
            AllowedAssetCategories = 4,
            AllowedModelTemplates = 5,
        }
    }
    
    public class CTextTraitValue
    {
        public const string PlaceholderValueProperty = "PlaceholderValue";
        public const string DisallowedCharsProperty = "DisallowedChars";
        public const string MaxLengthProperty = "MaxLength";
        public const string IsLocalizedProperty = "IsLocalized";
        public const string AllowsLinebreaksProperty = "AllowsLinebreaks";
        
        public static PropertySchema GetProperty( BaseModel aModel, Properties aProperty )
        {
            ICTextTraitValue obj = aModel as ICTextTraitValue;
            // Returns null when the model does not implement ICTextTraitValue.
            return obj == null ? null : obj.TextTraitValueInterfaceSchema.Properties[ (int) aProperty ];
        }
        
        public enum Properties
        {
            /// <summary>
            /// Value has no name constant. Its setter uses the literal "Value", which must stay
            /// equal to this member's name.
            /// </summary>
            Value = 1,
            PlaceholderValue = 2,
            DisallowedChars = 3,
            MaxLength = 4,
            IsLocalized = 5,
            AllowsLinebreaks = 6,
        }
    }
    
    /// <summary>
    /// Text trait with fixed settings: an empty placeholder, no disallowed characters, a maximum
    /// length of 32767 (Int16.MaxValue), not localized, and no line breaks. DisallowedChars returns
    /// a new list on each read, so additions to it are not kept.
    /// </summary>
    [ClassId(45)]	
    [RunClassConstructorOnStartUp]
    [TransientModel]
    public class TextTraitValue : TraitValue, ITextTraitValue
    {
    	/// <summary>
    	/// Derived from a constant GUID, so every run gets the same id for this type.
    	/// </summary>
    	public static readonly ulong sId = InstanceIdManager.CreateFixedId( new System.Guid( "{9BC16603-C3D1-4CE1-9FCD-C3A9B811A548}" ) );
    	
    	public TextTraitValue() : base( sId )
    	{
    	    // The five validators are added in custodian mode during construction, so every new
    	    // instance starts with the same list.
    	    this.DoInCustodianMode( mdl => {
    	        ValidatorTypes.AddRange(
    	            TypeInfoManager.GetTypeInfo( typeof(TraitMandatoryLocalizedTextValueValidator) ),
    	            TypeInfoManager.GetTypeInfo( typeof(TraitTextValueValidCharsValidator) ),
    	            TypeInfoManager.GetTypeInfo( typeof(TraitTextValueMaximumLengthValidator) ),
    	            TypeInfoManager.GetTypeInfo( typeof(TraitTextMaximumLengthDependencyValidator) ),
    	            TypeInfoManager.GetTypeInfo( typeof(TraitTextDisallowedCharsDependencyValidator) )
    	           );
    	    });
    	}
    	
    	public override void Dispose()
    	{
    	    // The text value is disposed before the base, while this model is still intact.
    	    this.WrappedDispose(mValue);
    	    base.Dispose();
    	}
    	private static IClassSchema sClassSchema = null;
    	/// <summary>
    	/// The schema of this model.
    	/// </summary>
    	[TransientModelProperty]
    	public override IClassSchema ClassSchema { get { return sClassSchema; } }
    	
    	private static IInterfaceSchema sTextTraitValueInterfaceSchema = null;
    	/// <summary>
    	/// The interfaceschema of this model.
    	/// </summary>
    	[TransientModelProperty]
    	public IInterfaceSchema TextTraitValueInterfaceSchema { get { return sTextTraitValueInterfaceSchema; } }
    	
    	private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TextTraitValue));
    	/// <summary>
    	/// The <see cref="TypeInfo"/> object of this type.
    	/// </summary>
    	[TransientModelProperty]
    	public override TypeInfo TypeInfo { get { return sTypeInfo; } }
    	
    	private ElravoMultiLanguageText mValue;
    	/// <summary>
    	/// The value of the trait value.
    	/// </summary>
    	public ElravoMultiLanguageText Value 
    	{
    		get { return mValue; }
    		set { Custodians.Instance.SettingValue( this, "Value", mValue, value, aVal => mValue = aVal ); }
    	}
    	/// <summary>
    	/// The static <see cref="TypeInfo"/> object of this type.
    	/// </summary>
    	[TransientModelProperty]
    	public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }
    	/// <summary>
    	/// A placeholder the UI displays in a model's text edit box if the trait value is empty
    	/// </summary>
    	public string PlaceholderValue { get { return string.Empty; } }  
    	/// <summary>
    	/// All chars which are disallowed in a string typed trait value
    	/// </summary>
    	public List<char> DisallowedChars { get { return new List<char>(); } }  
    	/// <summary>
    	/// The maximum allowed length of this text
    	/// </summary>
    	public int MaxLength { get { return 32767; } }  
    	/// <summary>
    	///  Flag, whether this text needs to be stored in the ILocalizer or whether this text is determined in the model/user code
    	/// </summary>
    	public bool IsLocalized { get { return false; } }  
    	/// <summary>
    	/// Flag, whether this text typed trait value can contain line breaks or not
    	/// </summary>
    	public bool AllowsLinebreaks { get { return false; } }  
    }
}
