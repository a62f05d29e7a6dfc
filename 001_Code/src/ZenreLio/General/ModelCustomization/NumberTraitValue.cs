/*
 * Describes number-valued traits. CNumberTraitValue turns a member of its Properties enum into a
 * schema entry, looked up through the ICNumberTraitValue interface of a given model.
 * NumberTraitValue is a transient model whose getters return fixed constants without reading
 * stored state. Its constructor passes a fixed id to TraitValue and then, inside
 * DoInCustodianMode, adds eight validator types to the model's ValidatorTypes.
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
using ZalreZo.Bootstrapping;

namespace ZenreLio.General.ModelCustomization
{
  /// <summary>
  /// The string constants match the Properties member names text for text, except Value, which has
  /// no string constant.
  /// </summary>
  public class CNumberTraitValue
  {
    public const string MinValueProperty = "MinValue";
    public const string MaxValueProperty = "MaxValue";
    public const string PrecisionProperty = "Precision";
    public const string MinPrecisionProperty = "MinPrecision";
    public const string MaxPrecisionProperty = "MaxPrecision";
    public const string UnitProperty = "Unit";
    public const string DisplayThousandsSeparatorProperty = "DisplayThousandsSeparator";
    public enum Properties
    {
      /// <summary>
      /// Numbering starts at 1, so the members run from Value = 1 to DisplayThousandsSeparator = 8,
      /// and GetProperty never asks for index 0 through this enum.
      /// </summary>
      Value = 1,
      MinValue,
      MaxValue,
      Precision,
      MinPrecision,
      MaxPrecision,
      Unit,
      DisplayThousandsSeparator,
    }

    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      var lInterface = aModel as ICNumberTraitValue;
      // Returns null when aModel is null or does not implement ICNumberTraitValue. Otherwise the
      // member's number is the index: Properties.Precision becomes Properties[4].
      return lInterface == null ? null : lInterface.NumberTraitValueInterfaceSchema.Properties[(int)aProperty];
    }
  }

  [TransientModel]
	[ClassId(40)]
	[RunClassConstructorOnStartUp]
  public class NumberTraitValue : TraitValue, INumberTraitValue
  {

		public double Value
    {
      get
      {
        return 0d;
      }
    }

    /// \sa NumberTraitValueInterface::MinValue
		public double MinValue
    {
      get
      {
        // -2147483648 and 2147483647 are the limits of a 32-bit signed int, written as doubles;
        // MaxValue below returns the upper one.
        return -2147483648d;
      }
    }

		/// \sa NumberTraitValueInterface::MaxValue
		public double MaxValue
    {
      get
      {
        return 2147483647d;
      }
    }

		/// \sa NumberTraitValueInterface::Precision
		public int Precision
    {
      get
      {
        return 0;
      }
    }

		/// \sa NumberTraitValueInterface::MinPrecision
		public int MinPrecision
    {
      get
      {
        return 0;
      }
    }

		/// \sa NumberTraitValueInterface::MaxPrecision
		public int MaxPrecision
    {
      get
      {
        // With MinPrecision this gives a precision range of 0 to 6; Precision itself returns the
        // lower end, 0.
        return 6;
      }
    }

		/// \sa NumberTraitValueInterface::Unit
		public string Unit
    {
      get
      {
        return string.Empty;
      }
    }

		/// \sa NumberTraitValueInterface::DisplayThousandsSeparator
		public bool DisplayThousandsSeparator
    {
      get
      {
        return false;
      }
    }


		#region Empty constructor

		public NumberTraitValue()
			:	base(sId)
		{

			this.DoInCustodianMode(
			mdl =>
			{
				// The array lists the validators in this order: mandatory value, value precision,
				// maximum and minimum precision, maximum and minimum value, maximum versus
				// minimum, and minimum dependency last.
				mdl.ValidatorTypes.AddRange(new Elravo.Tools.StaticUtils.TypeInfo[]
				{
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitMandatoryValueValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberValuePrecisionValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMaximumPrecisionValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMinimumPrecisionValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMaximumValueValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMinimumValueValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMaximumVersusMinimumValidator)),
					TypeInfoManager.GetTypeInfo(typeof(ZenreLio.General.ModelCustomization.Tools.TraitNumberMinimumDependencyValidator))
				});
			});

	}	//constructor NumberTraitValue

		#endregion


		#region constants

		public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{DB59A156-2DDB-4840-B1D3-0E4F0C1ABE99}"));

		#endregion

		#region Elravo Editor Only
    //! This part only has meaning if the script is running inside the Elravo:draft Editor.
		[TransientModelPropertyAttribute]
    public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
    {
      get { return sClassSchema; }
    }

    [TransientModelPropertyAttribute]
    public Elravo.ModelFramework.Schema.IInterfaceSchema NumberTraitValueInterfaceSchema
    {
      get { return sNumberTraitValueInterfaceSchema; }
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
    /// NumberTraitValueInterfaceSchema returns this field, which starts as null and is not assigned
    /// by any member of this class.
    /// </summary>
    private static Elravo.ModelFramework.Schema.IInterfaceSchema sNumberTraitValueInterfaceSchema = null;

    private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(NumberTraitValue));
		#endregion
  }
}
