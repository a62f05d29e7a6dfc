/*
 * Declares the delegate signature that handlers of trait property changes must match.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    public delegate void TraitPropertyChangedEventHandler(object aSender, TraitPropertyChangedEventArgs aArgs);
}
