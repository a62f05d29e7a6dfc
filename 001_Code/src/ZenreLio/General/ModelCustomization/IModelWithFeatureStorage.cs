using Elravo.ModelFramework;

namespace ZenreLio.General.ModelCustomization
{
    /// <summary>
    /// A model that carries its own trait values (a feature storage).
    /// </summary>
    public interface IModelWithFeatureStorage : ICFeatureStorage, IBusinessModel
    {
        /// <summary>
        /// Only DisplayName can be set through this interface; Id is read-only here.
        /// </summary>
        ulong Id { get; }
        string DisplayName { get; set; }
    }
}
