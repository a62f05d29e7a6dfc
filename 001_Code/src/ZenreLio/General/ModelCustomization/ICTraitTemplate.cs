/*
 * Declares contract 62 for a trait template: a settable technical name and a dictionary of child
 * info keyed by business model reference, both numbered, plus a read-only schema getter.
 */
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.General.ModelCustomization
{
    [InterfaceId(62)]
    public interface ICTraitTemplate : IContract
    {
        [PropertyId(1)]
        string TechnicalNameEx { get; set; }

        [PropertyId(2)]
        CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos { get; set; }

        IInterfaceSchema TraitTemplateInterfaceSchema { get; }
    }
}
