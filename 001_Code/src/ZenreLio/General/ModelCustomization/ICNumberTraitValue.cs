/*
 * Declares the number trait value contract, tagged with interface id 101. Its eight properties are
 * all get-only: a double value with minimum and maximum, an int precision with its own bounds, a
 * unit string and a separator flag.
 */
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(101)]
    public interface ICNumberTraitValue : IContract
    {
        IInterfaceSchema NumberTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        double Value { get; }
        /// <summary>
        /// The contract itself does not keep Value between MinValue and MaxValue.
        /// </summary>
        [PropertyId(2)]
        double MinValue { get; }
        [PropertyId(3)]
        double MaxValue { get; }
        /// <summary>
        /// Precision, MinPrecision and MaxPrecision are ints, unlike the double value bounds above.
        /// </summary>
        [PropertyId(4)]
        int Precision { get; }
        [PropertyId(5)]
        int MinPrecision { get; }
        [PropertyId(6)]
        int MaxPrecision { get; }
        [PropertyId(7)]
        string Unit { get; }
        [PropertyId(8)]
        bool DisplayThousandsSeparator { get; }
    }
}
