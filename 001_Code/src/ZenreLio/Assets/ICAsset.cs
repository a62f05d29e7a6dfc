/*
 * Declares the asset contract, tagged with interface id 20. It has a schema getter and three
 * settable strings.
 */
using System.Windows;
using Elravo.ModelFramework.Dependencies;
using Elravo.ModelFramework.DevelopmentSupport.Dcnf;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.Building;
using Elravo.Tools.OSAbstraction;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Assets
{
    [InterfaceId(20)]
    public interface ICAsset : IContract
    {
        IInterfaceSchema AssetInterfaceSchema { get; }
        /// <summary>
        /// Property ids run from 1 to 3 within this interface, one per string property.
        /// </summary>
        [PropertyId(1)]
        string AssetFilename { get; set; }
        [PropertyId(2)]
        string OriginalSource { get; set; }
        [PropertyId(3)]
        string CopySource { get; set; }
    }
}
