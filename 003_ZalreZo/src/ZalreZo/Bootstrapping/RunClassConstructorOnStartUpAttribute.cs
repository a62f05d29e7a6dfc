using System;

namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Marks a class whose static constructor runs at start-up (ManifestLauncherBase.RunClassConstructors).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RunClassConstructorOnStartUpAttribute : Attribute
    {
    }
}
