namespace ZenreLio.Assets.Manager.Data
{
   /// <summary>
   /// Urgent is 0; AboveNormal shares its value, so a switch cannot list both.
   /// </summary>
   public enum JobPriority : int
   {
      Urgent,
      Normal,
      Background,
      AboveNormal = Urgent // the bucket keeps three queues: above normal goes with urgent
   }
}
