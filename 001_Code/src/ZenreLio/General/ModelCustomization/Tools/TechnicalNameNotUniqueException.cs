/*
 * Objection raised for a technical name already in use, with a message naming the model's id and
 * display name plus a localization id.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;


namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Exception thrown in case of a duplicate technical name
    /// </summary>
    public class TechnicalNameNotUniqueException : CustodianObjectionException
    {
        /// <summary>
        /// aModel must not be null, since its Id and display name are read while building the
        /// message.
        /// </summary>
        public TechnicalNameNotUniqueException(string aName, BaseModel aModel) : base(string.Format(
            "Technical name \"{0}\" for model {1} ({2}) must be unique!", aName, aModel.Id, aModel.GetDisplayName()))
        {
            MessageLid = "Elravo.ModelsEx.ModelCustomization.TechnicalName.Error.NotUnique.Description";
        }
    }
}
