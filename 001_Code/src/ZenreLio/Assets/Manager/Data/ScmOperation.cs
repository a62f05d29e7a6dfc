namespace ZenreLio.Assets.Manager.Data
{
   /// <summary>
   /// Source Control States.
   /// </summary>
   public enum ScmOperation
   {
      /// <summary>
      /// Add is zero, so a default ScmOperation value means Add.
      /// </summary>
      Add,
      Delete,
   }
}
