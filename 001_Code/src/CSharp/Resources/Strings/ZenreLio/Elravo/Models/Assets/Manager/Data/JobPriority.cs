namespace ZenreLio.Assets.Manager.Data
{
   public enum JobPriority : int
   {
      Urgent,
      Normal,
      Background
   }
}
