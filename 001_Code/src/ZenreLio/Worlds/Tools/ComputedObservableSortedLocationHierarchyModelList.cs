using Elravo.ModelFramework;
using Elravo.ModelFramework.ComputedObservableCollections;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// Live list of the items under the root that are worlds items or location anchors. It stays
  /// sorted by z-index.
  /// </summary>
  public class ComputedObservableSortedLocationHierarchyModelList : ComputedObservableSortedOdtHierarchyList<DiagramItem> {
    /// <summary>
    /// creates a new instance of the ComputedObservableSortedLocationHierarchyModelList, listening to 
    /// changes in the objecttree below the given root object that fit the filter criteria
    /// </summary>
    public ComputedObservableSortedLocationHierarchyModelList( DiagramItem aRoot )
      : base( aRoot, FilterModels, model => ( DiagramItem ) model, model => model, CompareModels, false ) {
    }

    public static bool FilterModels( BusinessModel aModel ) {
      return ( aModel is IWorldsItem || aModel is ILocationItemAnchor );
    }

    /// <summary>
    /// Sort order for the list: z-index, with anchors taken into account.
    /// </summary>
    public static int CompareModels( BusinessModel aLeft, BusinessModel aRight ) {
      return LocationHelper.CompareLocationItemsZIndexWithAnchors( aLeft, aRight );
    }
  }
}
