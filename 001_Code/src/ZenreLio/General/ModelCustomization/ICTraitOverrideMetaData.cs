/*
 * Declares the contract for trait override metadata, tagged with interface id 31. It pairs a
 * property name with a dictionary from metadata type to arbitrary values.
 */
using System;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(31)]
    public interface ICTraitOverrideMetaData : IContract
    {
        IInterfaceSchema TraitOverrideMetaDataInterfaceSchema { get; }
        [PropertyId(1)]
        string PropertyName { get; set; }
        /// <summary>
        /// The values are typed Object, so each must be cast to the type its MetaDataTypes key
        /// implies.
        /// </summary>
        [PropertyId(2)]
        CustodianObservableDictionary<ZenreLio.General.ModelCustomization.TraitOverrideMetaData.MetaDataTypes, Object> MetaData { get; set; }
    }
}
