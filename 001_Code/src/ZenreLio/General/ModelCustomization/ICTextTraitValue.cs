/*
 * Declares the text trait value contract, tagged with interface id 102. It holds settable
 * multi-language text and get-only input settings: a placeholder, disallowed characters, a maximum
 * length, a localization flag and a line-break flag.
 */
using System;
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(102)]
    public interface ICTextTraitValue : IContract
    {
        IInterfaceSchema TextTraitValueInterfaceSchema { get; }
        [PropertyId(1)]
        Elravo.ModelFramework.Localization.ElravoMultiLanguageText Value { get; set; }
        [PropertyId(2)]
        string PlaceholderValue { get; }
        /// <summary>
        /// The list holds single Char values, and the contract gives it no setter.
        /// </summary>
        [PropertyId(3)]
        System.Collections.Generic.List<Char> DisallowedChars { get; }
        /// <summary>
        /// MaxLength is an int; the contract does not check Value against it.
        /// </summary>
        [PropertyId(4)]
        int MaxLength { get; }
        [PropertyId(5)]
        bool IsLocalized { get; }
        [PropertyId(6)]
        bool AllowsLinebreaks { get; }
    }
}
