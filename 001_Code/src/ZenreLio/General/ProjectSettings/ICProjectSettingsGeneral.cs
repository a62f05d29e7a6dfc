/*
 * Declares contract 56 for general project settings. It holds a list of external application
 * definitions, two commit message flags and a spellcheck language string, each settable and
 * numbered, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.General.ProjectSettings
{
    [InterfaceId(56)]
    public interface ICProjectSettingsGeneral : IContract
    {
        [PropertyId(1)]
        CustodianObservableList<ProjectSettingsGeneral.ExternalApplicationDefinition> ExternalApplications { get; set; }

        [PropertyId(2)]
        bool AskForCommitMessage { get; set; }

        [PropertyId(3)]
        bool AddChangeLogToCommitMessage { get; set; }

        [PropertyId(4)]
        string SpellcheckLanguage { get; set; }

        IInterfaceSchema ProjectSettingsGeneralInterfaceSchema { get; }
    }
}
