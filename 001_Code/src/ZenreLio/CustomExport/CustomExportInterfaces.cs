namespace ZenreLio.CustomExport
{
    public interface IRuleSet : ICRuleSetModel, ICPackages, Elravo.ModelFramework.Localization.ICLocalizedStrings { }
    public interface IPackage : ICPackageModel, ICTypeSelection, Elravo.ModelFramework.Localization.ICLocalizedStrings { }
    public interface IObjectDataLayout : ICObjectDataLayout, ICTypeLayouts, ICTypeSelection { }
    public interface IRuleSetsFolder : ICRuleSetsFolder { }
    public interface ITypeLayout : ICTypeLayout { }
    public interface IModelWithTypePropertyLayouts : ICTypePropertyLayouts { }
    public interface ITypePropertyLayout : ICTypePropertyLayout { }
}
