/*
 * Defines two int-backed bucket priorities: Urgent is 0 and Normal is 1.
 */
namespace ZenreLio.Assets.Manager.Data
{
   public enum BucketPriority : int
   {
      Urgent,
      Normal
   }
}
