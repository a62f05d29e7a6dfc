namespace ZenreLio.Assets.Manager.Data
{
   /// <summary>
   /// Normal shares the value of Managed, so a switch cannot list both.
   /// </summary>
   public enum PartitionType
   {
      Managed,
      Mixed,
      External,
      Normal = Managed // files live in the partition's asset folder
   }
}
