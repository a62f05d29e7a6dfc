namespace ZenreLio.General
{
    /// <summary>
    /// A model with a list of attached models (assets, documents ...).
    /// </summary>
    public interface IModelWithAttachments : ICAttachments { }
}
