/*
 * Defines the image settings of a location as contract 138: a clip rectangle, an opacity, an asset
 * dependency and a cached width and height, each under its own property number, plus a read-only
 * schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Util;

namespace ZenreLio.Worlds
{
    [InterfaceId(138)]
    public interface ICLocationImage : IContract
    {
        [PropertyId(1)]
        System.Windows.Rect  ClipRect { get; set; }

        [PropertyId(2)]
        double  ImageOpacity { get; set; }

        [PropertyId(3)]
        ModelDependency  ImageAsset { get; set; }

        [PropertyId(4)]
        int  CachedImageWidth { get; set; }

        [PropertyId(5)]
        int  CachedImageHeight { get; set; }

        /***** Interface section start *****/

        IInterfaceSchema LocationImageInterfaceSchema { get; }

        /***** Interface section end *****/
    }
}
