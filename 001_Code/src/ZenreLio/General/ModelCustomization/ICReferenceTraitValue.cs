/*
 * Declares the reference trait value contract, tagged with interface id 103. It exposes a
 * placeholder and three get-only lists of what may be referenced: model types, asset categories
 * and model templates.
 */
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
    [InterfaceId(103)]
    public interface ICReferenceTraitValue : IContract
    {
        IInterfaceSchema ReferenceTraitValueInterfaceSchema { get; }
        /// <summary>
        /// Property ids in this interface start at 2; no member carries id 1.
        /// </summary>
        [PropertyId(2)]
        string PlaceholderValue { get; }
        [PropertyId(3)]
        System.Collections.Generic.List<TypeInfo> AllowedModelTypes { get; }
        [PropertyId(4)]
        ZalreZo.Data.FileCategory.Names AllowedAssetCategories { get; }
        /// <summary>
        /// Allowed templates are held as ModelReference entries, not as direct ModelTemplate
        /// instances.
        /// </summary>
        [PropertyId(5)]
        System.Collections.Generic.List<ModelReference<ModelTemplate>> AllowedModelTemplates { get; }
    }
}
