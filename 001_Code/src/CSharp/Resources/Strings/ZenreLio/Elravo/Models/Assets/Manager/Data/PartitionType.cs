namespace ZenreLio.Assets.Manager.Data
{
   public enum PartitionType
   {
      Managed,
      Mixed,
      External
   }
}
