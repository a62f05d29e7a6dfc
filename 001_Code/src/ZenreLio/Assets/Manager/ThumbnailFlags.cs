namespace ZenreLio.Assets.Manager
{
   /// <summary>
   /// Arbitrary meta information stored at ThumbnailInfo objects. 
   /// </summary>
   [System.Flags]
   public enum ThumbnailFlags
   {
      /// <summary>
      /// Distinct bits, so both flags can be combined; no zero member exists.
      /// </summary>
      CustomThumbnailPresent = 0x01,
      MetaDataPresent = 0x02,
   }
}
