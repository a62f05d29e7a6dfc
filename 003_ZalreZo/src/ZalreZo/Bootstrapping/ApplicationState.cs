/*
 * Lifecycle states of an application, from uninitialized to deinitialized, or crashing.
 */
namespace ZalreZo.Bootstrapping
{
    public enum ApplicationState
    {
        Uninitialized,
        Initializing,
        Initialized,
        Deinitializing,
        Deinitialized,
        Crashing
    }
}
