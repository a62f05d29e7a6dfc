namespace ZenreLio.General.ProjectSettings
{
    /// <summary>
    /// Marker interface with no members; settings types are grouped by implementing it.
    /// </summary>
    public interface IProjectSettings { }
    public interface IProjectSettingsGeneral : ICProjectSettingsGeneral, IProjectSettings { }
}
