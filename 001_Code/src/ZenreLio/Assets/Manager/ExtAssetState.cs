/*
 * Declares AssetStateEx, with five states; Unknown is the default zero value.
 */
namespace ZenreLio.Assets.Manager
{
   public enum AssetStateEx
   {
      Unknown,
      Pending,
      Working,
      Ok,
      Error,
   }
}
