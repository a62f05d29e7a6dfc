namespace ZenreLio.Assets.Manager
{
   /// <summary>
   /// Flags describing the origin of a request image.
   /// </summary>
   public enum ThumbnailSource
   {
      /// <summary>
      /// Request was taken from memory cache.
      /// </summary>
      FromCache = 0x00,
      /// <summary>
      /// Request was taken from the database.
      /// </summary>
      FromDb = 0x01,
      /// <summary>
      /// Fallback
      /// </summary>
      Fallback = 0x02
   }
}
