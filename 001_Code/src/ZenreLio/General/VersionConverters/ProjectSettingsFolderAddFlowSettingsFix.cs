/*
 * Adds the project settings flow to a ProjectSettingsFolder when it is converted from version 1 to
 * 2, during the custodian pass. All the work is done by ProjectSetup.AddProjectSettingsFlow.
 * Convert and PostConvert throw, because only the custodian pass is declared.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.General.ProjectSettings;
using Elravo.Tools.StaticUtils;
using ZenreLio.Tools;

namespace ZenreLio.General.VersionConverters
{
    [VersionConverter(typeof(ProjectSettingsFolder))]
    public class ProjectSettingsFolderAddFlowSettingsFix: IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Because only the custodian pass is declared, CustodianConvert is the only entry point
        /// with a body. The other two throw NotSupportedException.
        /// </summary>
        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.CustodianPass; }
        }

        public Elravo.ModelFramework.Serialization.ConverterContext.Contexts SerializationContexts
        {
            get { return global::Elravo.ModelFramework.Serialization.ConverterContext.Contexts.All; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public bool ReadOnly
        {
            get { return false; }
        }

        public void ClearCache()
        {
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // The list stays empty, so the conversion leaves no log entry even though it adds
            // content.
            List<IConverterLogEntryAction> lLogEntryActions = new List<IConverterLogEntryAction>();

            // The direct cast relies on the attribute registering this converter for
            // ProjectSettingsFolder, together with ExactFosterlingTypeMatch being true. A model of
            // any other type would throw InvalidCastException here.
            ProjectSetup.AddProjectSettingsFlow((ProjectSettingsFolder)aModel, false);

            return lLogEntryActions;
        }
    }
}
