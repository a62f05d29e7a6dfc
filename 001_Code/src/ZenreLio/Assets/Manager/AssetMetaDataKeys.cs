/*
 * Holds short string keys for asset metadata, named for image width and height.
 */
namespace ZenreLio.Assets.Manager
{
   public static class AssetMetaDataKeys
   {
      public const string ImageWidth = "i.w";
      public const string ImageHeight = "i.h";
   }
}
