/*
 * Declares a contract for models that hold an observable list of location anchors, paired with a
 * getter for this interface's schema.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(143)]
    public interface ICModelWithAnchors : IContract
    {
        /// <summary>
        /// Property ids are numbered within this interface and start at 1.
        /// </summary>
        [PropertyId(1)]
        CustodianObservableModelList<LocationItemAnchor> Anchors { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema ModelWithAnchorsInterfaceSchema { get; }

        /***** Interface section end *****/
    }   
}
