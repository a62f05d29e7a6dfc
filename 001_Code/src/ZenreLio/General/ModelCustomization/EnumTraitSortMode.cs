namespace ZenreLio.General.ModelCustomization
{
   /// <summary>
   /// SortMode of a TraitOverride. 
   /// </summary>
   public enum EnumTraitSortMode
   {
      /// <summary>
      /// Enums are sorted by their SortIndex
      /// </summary>
      BySortIndex,
      /// <summary>
      /// Enums are sorted by their (localized) display name. 
      /// </summary>
      ByDisplayName
   }
}
