using ZenreLio.Worlds;

namespace ZenreLio.General
{
    /// <summary>
    /// These interfaces add no members to the interfaces they extend.
    /// </summary>
    public interface IComment : ICComment { }
    public interface ILink : ICLink, IWorldsItem, ICLinkStyleSettings { }
    public interface IProject : ICProject { }
}
