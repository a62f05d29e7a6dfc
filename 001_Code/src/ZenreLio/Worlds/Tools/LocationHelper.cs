namespace ZenreLio.Worlds.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Threading;

	using Elravo.ModelFramework;
	using Elravo.ModelFramework.ComputedObservableCollections;
	using Elravo.ModelFramework.ComputedObservableCollections.VisitorHelpers;
	using static Elravo.ModelFramework.CSelectability;
	using static Elravo.ModelFramework.CVisibility;
	using Elravo.ModelFramework.InportantModelFrameworkObjects;
	using Elravo.ModelFramework.Locking;
	using Elravo.ModelFramework.Types;
	using Elravo.ModelFramework.Utils;
	using ZenreLio.Assets.Manager;
	using ZenreLio.Story.Tools;
	using ZalreZo;
	using ZalreZo.StaticUtils;
	using Elravo.Wpf.Framework.Commands;
	using Elravo.Wpf.Framework.Commands.Edit;
	using Elravo.Wpf.Framework.Commands.General;
	using Elravo.Wpf.Framework.Controls;
	using Elravo.Wpf.Framework.Windows;

	using Link = ZenreLio.General.Link;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "Unused")]
	public static class LocationHelper
	{
		#region class ForbiddenLocationOperationException
		public class ForbiddenLocationOperationException : Elravo.ModelFramework.Custodian.CustodianObjectionException
		{
			public ForbiddenLocationOperationException(String aMessage) : base(aMessage)
			{
				// Marks the objection as fatal for the custodian framework.
				IsFatal = true;
			}
		}
		#endregion

		#region class LocationHierarchyCache
		private class LocationHierarchyCache
		{
			public ComputedObservableSortedLocationHierarchyModelList List { get; set; }
			public int RefCount { get; set; }
		}

		private static readonly Dictionary<ulong, LocationHierarchyCache> sLocationHierarchyCaches = new Dictionary<ulong, LocationHierarchyCache>();
		#endregion

		#region ClipRect
		public static readonly System.Windows.Rect NoClipRect = new System.Windows.Rect(0, 0, 1, 1);
		#endregion

		#region Line width and outline size
		public const double MinLineWidth = 1.0;
		public const double MaxLineWidth = 20.0;
		public const double MinOutlineSize = 0.0;
		public const double MaxOutlineSize = 10.0;
		#endregion

		#region Visibility and selectability
		public static void SetRecursiveVisibility(LocationLayerUserFolder aFolder, VisibilityModes aMode)
		{
			GWrappingOrderTransaction<WrappingOrder>.Do(aFolder, "", () =>
																	 {
																		 TraverseVisibility(aFolder, aMode);
																	 });
		}

		private static void TraverseVisibility(LocationLayerUserFolder aParent, VisibilityModes aMode)
		{
			foreach (var item in aParent.Children.Cast<IWorldsItem>())
			{
				var childFolder = item as LocationLayerUserFolder;
				if (childFolder != null)
				{
					TraverseVisibility(childFolder, aMode);
				}

				// Children are visited before the item itself, so a subfolder's contents are set
				// before the subfolder. The folder passed in is not changed itself. Everything
				// happens in one transaction.
				item.Visibility = aMode;
			}
		}

		public static void SetRecursiveSelectability(LocationLayerUserFolder aFolder, SelectabilityModes aMode)
		{
			GWrappingOrderTransaction<WrappingOrder>.Do(aFolder, "", () =>
																	 {
																		 TraverseSelectability(aFolder, aMode);
																	 });
		}

		private static void TraverseSelectability(LocationLayerUserFolder aParent, SelectabilityModes aMode)
		{
			foreach (var item in aParent.Children.Cast<IWorldsItem>())
			{
				var childFolder = item as LocationLayerUserFolder;
				if (childFolder != null)
				{
					TraverseSelectability(childFolder, aMode);
				}

				item.Selectability = aMode;
			}
		}

		#endregion

		#region Creation
		public static T CreateWorldsItemWrapped<T>(IWorldItemContainer aTarget, IWorldsItem aReferenceItem, bool aBeforeReferenceItem, UiCreationInfo aUiCreationInfo = null, Action<T> aCreationAction = null)
			where T : BusinessModel, IWorldsItem
		{
			if (!DebugUtils.Verify(aReferenceItem == null || aReferenceItem.Parent == aTarget, "Reference item is no child of target!"))
			{
				return null;
			}

			if (!DebugUtils.Verify(EditHelper.Instance.IsCreatingAllowed((BusinessModel)aTarget, typeof(T)), "Creation not allowed!"))
			{
				return null;
			}

			T result = null;

			/// We must not invoke the ui creation action directly. It does special things on creation, like renaming with a edit box, 
			/// which might get weird when applied to a item which has not been completely added to a model tree.
			/// Thus, we wait until the computed observable collection release process has finished - means the model is completey added now.

			ComputedObservableSortedHierarchyListNotifier<BusinessModel>.Instance.DoDelayed(
			() =>
				GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)aTarget, string.Empty, true, true, true,
						   () =>
						   {
							   result = CreateBusinessModelTransaction.CreateModel<T>((HierarchicalModel)aTarget, performCreationAction: false, creationInfo: aUiCreationInfo);

							   // The new item first gets a fractional index between its
							   // neighbours, and then all siblings are renumbered.
							   result.ZIndex = ComputeNewZIndex(result, aTarget, aReferenceItem, aBeforeReferenceItem);
							   DistributeZIndices(aTarget);

							   if (aCreationAction != null)
							   {
								   aCreationAction(result);
							   }
						   })
			);

			return result;
		}
		#endregion

		#region Anchor Specific
		public static string GetAnchorDisplayNameName(LocationItemAnchor aAnchor)
		{
			int lIndex = -1;

			var lLocationItemAnchorParent = aAnchor.Parent as IModelWithAnchors;
			if (lLocationItemAnchorParent != null)
			{
				lIndex = lLocationItemAnchorParent.Anchors.IndexOf(aAnchor);
			}

			// The anchor number is 1-based. An anchor that is not found, or whose parent has no
			// anchors, shows as 0.
			return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Worlds.LocationItemAnchor._Self_.Default", lIndex+1);
		}

		public static bool CanCreateAnchor(IWorldItemContainer aParent)
		{
			return true;
		}

		public static LocationItemAnchor CreateAnchorWrapped(IModelWithAnchors aTarget, Point aAnchorPoint, UiCreationInfo aUiCreationInfo = null)
		{
			if (!DebugUtils.Verify(EditHelper.Instance.IsCreatingAllowed((BusinessModel)aTarget, typeof(LocationItemAnchor)), "Creation not allowed!"))
			{
				return null;
			}
			// The position is set in custodian mode before the anchor is added to its parent's
			// list.
			Action<LocationItemAnchor> initAction = mdl => mdl.DoInCustodianMode(aInnerMdl => aInnerMdl.AnchorPosition = aAnchorPoint);

			LocationItemAnchor result = null;
			GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)aTarget, String.Empty, true, true, false, () =>
			                                                                                       {
																										   result = ModelGenerator.MakeAndActivate<LocationItemAnchor>(aTarget, initAction, mdl => aTarget.DoInCustodianMode(innerMdl => innerMdl.Anchors.Add(mdl)));
			                                                                                       });

			return result;
		}

		public static void DeleteAllAnchorsOn(IModelWithAnchors aTarget)
		{
			if (aTarget == null)
			{
				return;
			}
			GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)aTarget, String.Empty, true, true, false, () =>
				                                                                                      {
					                                                                                      BusinessModelHelper.DeleteModels(aTarget.Anchors, aTarget.Anchors);
				                                                                                      });
		}

		public static void DeleteAnchorWrapped(LocationItemAnchor aLocationItemAnchor)
		{
			if (aLocationItemAnchor == null)
			{
				return;
			}

			var anchorContainer = aLocationItemAnchor.Parent as IModelWithAnchors;
			GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)anchorContainer, String.Empty, true, true, false, () =>
			                                                                                               {
				                                                                                               BusinessModelHelper.DeleteModels(new List<BusinessModel>
				                                                                                                                                {
					                                                                                                                                aLocationItemAnchor
				                                                                                                                                }, anchorContainer.Anchors);
			                                                                                               });
		}
		#endregion

		#region Relocating
		public static bool IsRelocatingAllowed(IEnumerable<IWorldsItem> aItems, IWorldItemContainer aTarget, IWorldsItem aReferenceItem, bool aBeforeReferenceItem)
		{
			if (aReferenceItem != null && aReferenceItem.Parent != aTarget)
			{
				return false;
			}

			// Rejects both an empty sequence and a sequence whose first element is null.
			if (aItems.FirstOrDefault() == null)
			{
				return false;
			}

			// Reordering items that are already children of the target is always allowed. Only a
			// change of parent is checked by EditHelper.
			if (!aItems.All(item => item.Parent == aTarget) && !EditHelper.Instance.IsRelocatingAllowed((BusinessModel)aTarget, aItems.Cast<BusinessModel>().ToList()))
			{
				return false;
			}

			return true;
		}
		public static void RelocateWrapped(IEnumerable<IWorldsItem> aItems, IWorldItemContainer aTarget, IWorldsItem aReferenceItem, bool aBeforeReferenceItem)
		{
			if (!DebugUtils.Verify(aReferenceItem == null || aReferenceItem.Parent == aTarget, "Reference item is no child of target!"))
			{
				return;
			}

			if (!DebugUtils.Verify(aItems.FirstOrDefault() != null, "Empty item list!"))
			{
				return;
			}

			if (!DebugUtils.Verify(aItems.All(item => item.Parent == aTarget) || EditHelper.Instance.IsRelocatingAllowed((BusinessModel)aTarget, aItems.Cast<BusinessModel>().ToList()), "Relocating not allowed!"))
			{
				return;
			}


			// The moved items are processed topmost first. Each item is then placed relative to
			// the item before it, so the moved items keep their relative order.
			List<IWorldsItem> sortedItems = aItems.ToList();
			sortedItems.Sort(CompareLocationItemsZIndex);




			ComputedObservableSortedHierarchyListNotifier<BusinessModel>.Instance.DoDelayed(() =>
			GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)aTarget, string.Empty, true, true, true,
						() =>
						{
							IWorldsItem referenceItem = aReferenceItem;
							foreach (var item in sortedItems)
							{
								// we need copies because we want to do a closure, but we are in a loop!
								IWorldsItem lItem = item;
								IWorldsItem lReferenceItem = referenceItem;
								Action<BusinessModel> lIntermediateAction = (m) =>
																				 {
																					 // we need the full stack of all z index synced and changed objects, thus we must do the z index change outside the wrapping order!!
																					 // however we must not do it in the relocation wrapping order, thus we got the intermediate action :-)
																					 lItem.ZIndex = ComputeNewZIndex(lItem, aTarget, aBeforeReferenceItem ? aReferenceItem : lReferenceItem, aBeforeReferenceItem);
																				 };
								// Each item gets its own nested transaction. An item that already
								// lives in the target is only re-indexed. Other items go through
								// TryToRelocate, which runs the intermediate action during the
								// move.
								GWrappingOrderTransaction<WrappingOrder>.Do((BusinessModel)item, string.Empty, true, true, item.Parent != aTarget,
															 () =>
															 {
																 // relocate if needed
																 if (lItem.Parent == aTarget)
																 {
																	 lIntermediateAction((BusinessModel)lItem);
																 }
																 else
																 {
																	 DebugUtils.Verify(EditHelper.Instance.TryToRelocate(new List<BusinessModel>(new[] { (BusinessModel)lItem }), (BusinessModel)aTarget, lIntermediateAction), "Object relocation disallowed!");
																 }
															 });

								// Placing "after" chains each item below the item moved just
								// before it. Placing "before" always uses aReferenceItem, and each
								// new item lands between the reference and the item placed above
								// it in the previous step. Either way, the original top-to-bottom
								// order of the moved items is kept.
								referenceItem = item;
							}
							// Runs once, after all moves, to replace the fractional midpoints with
							// whole indices.
							DistributeZIndices(aTarget);
						}));
		}
		#endregion

		public static void DistributeZIndices(IWorldItemContainer aContainer)
		{
			// While the indices are rewritten, ZIndex changes are ignored by the sorted hierarchy
			// notifier, so the lists are not re-sorted on every single assignment.
			ComputedObservableSortedHierarchyListNotifier<BusinessModel>.Instance.DoIgnoringComparedPropertyChanged("ZIndex", () =>
																				  {
																					  var items = aContainer.Children.OfType<IWorldsItem>().ToList();

																					  items.Sort(CompareLocationItemsZIndex);

																					  // Renumbers the items to Count - 1 down to 0 while
																					  // keeping their order. Example: indices 5, 2.5 and 1
																					  // become 2, 1 and 0.
																					  double index = items.Count;

																					  foreach (var item in items)
																					  {
																						  index--;
																						  item.ZIndex = index;
																					  }
																				  });
		}

		/// <summary>
		/// The big feature behind... computes a proper z index for a child items to be added to a target. i.e. relatively to other child items of target container
		/// The item could currently be parented by another container within the same target container, but its z index must also be calculated against the new sibblings!
		/// If the reference item is null, the item will be placed above any existing element in the target container.
		/// If the reference item is not null, it must be a child of the target container and the item will be placed above or below the reference item.
		/// </summary>
		public static double ComputeNewZIndex(IWorldsItem aItem, IWorldItemContainer aTargetItem, IWorldsItem aReferenceItem, bool aBeforeReferenceItem)
		{
			// The item itself is excluded so it is never its own neighbour. This matters when an
			// item is moved within its current container.
			var items = aTargetItem.Children.OfType<IWorldsItem>().Except(new[] { aItem }).ToList();
			items.Sort(CompareLocationItemsZIndex);

			if (aReferenceItem != null)
			{
				// find the sibbling reference item in the target container and return a z index between that and a sibbling (target affiliated container child).
				var indexOfReferenceItem = items.IndexOf(aReferenceItem);
				// Because the list is sorted topmost first, index - 1 is the neighbour directly
				// above the reference item and index + 1 is the neighbour directly below it.
				var indexOfTargetSibbling = aBeforeReferenceItem ? (indexOfReferenceItem - 1) : (indexOfReferenceItem + 1);
				var targetSibbling = items.Count > indexOfTargetSibbling && indexOfTargetSibbling >= 0 ? items[indexOfTargetSibbling] as DiagramItem : null;
				if (targetSibbling == null)
				{
					// return a z index above the reference item 
					if (!aBeforeReferenceItem)
					{
						// we want the object above
						return aReferenceItem.ZIndex - 1;
					}
					else
					{
						return aReferenceItem.ZIndex + 1;
					}

				}
				else
				{
					// return a z index between reference item and its target sibbling
					return (aReferenceItem.ZIndex + targetSibbling.ZIndex) / 2;
				}
			}
			else
			{
				// if there is no reference just return a value above all indices, the children affiliation doesn't matter
				return items.Count > 0 ? items[0].ZIndex + 1 : 0;
			}
		}

		public static VisibilityModes GetCumulatedVisibility(IModelWithVisibility aModel)
		{
			return aModel.CumulateProperty(m => m.Visibility, (v1, v2) => v1 == VisibilityModes.Inherited && v2 == VisibilityModes.Inherited
																			  ? VisibilityModes.Inherited
																			  : VisibilityModes.Visible);
		}

		public static SelectabilityModes GetCumulatedSelectability(IModelWithSelectability aModel)
		{
			return aModel.CumulateProperty(m => m.Selectability, (v1, v2) => v1 == SelectabilityModes.Inherited && v2 == SelectabilityModes.Inherited
																			  ? SelectabilityModes.Inherited
																			  : SelectabilityModes.Selectable);
		}

		public static bool IsInLocationContext(IBusinessModel aModel)
		{
			return aModel is IWorldsItem && aModel.FindAncestor<Location>() != null;
		}

		public static int CompareLocationItemsZIndexWithAnchors(object aLeft, object aRight)
		{
			var left = aLeft as LocationItemAnchor;
			var right = aRight as LocationItemAnchor;

			// An anchor is ordered by its parent, so anchors follow their owner's stacking.
			object leftItem = left != null ? left.Parent : aLeft;
			object rightItem = right != null ? right.Parent : aRight;

			return CompareLocationItemsZIndex((IWorldsItem) leftItem, (IWorldsItem) rightItem);
		}

		public static int CompareLocationItemsZIndex(IWorldsItem aLeft, IWorldsItem aRight)
		{
			// The comparison is negated so that sorting puts the highest ZIndex first. Index 0 of
			// every list sorted with this comparer is the topmost item, and ComputeNewZIndex and
			// DistributeZIndices depend on that.
			var result = aLeft.ZIndex.CompareTo(aRight.ZIndex) * -1; // we need the reverse direction

			// equal
			if (result == 0)
			{
				// Equal ZIndex values fall back to the tree view order, so the sort stays
				// deterministic when several items share an index.
				result = EditHelper.CompareForTreeViewBasic((BusinessModel)aLeft, (BusinessModel)aRight);
			}

			return result;
		}

		public static ComputedObservableSortedLocationHierarchyModelList RequestComputedLocationHierarchyItems(Location aLocation)
		{
			LocationHierarchyCache lCache;
			// One sorted hierarchy list is shared per location Id, and a reference count tracks
			// how many users hold it.
			if (!sLocationHierarchyCaches.TryGetValue(aLocation.Id, out lCache))
			{
				lCache = new LocationHierarchyCache() { List = new ComputedObservableSortedLocationHierarchyModelList(aLocation) };
				sLocationHierarchyCaches[aLocation.Id] = lCache;
			}

			lCache.RefCount++;
			return lCache.List;
		}


		public static void ReleaseComputedLocationHierarchyItems(Location aLocation)
		{
			LocationHierarchyCache lCache;
			if (DebugUtils.Verify(sLocationHierarchyCaches.TryGetValue(aLocation.Id, out lCache), "No location hierachy registered!"))
			{
				if (DebugUtils.Verify(lCache.RefCount > 0))
				{
					lCache.RefCount--;
				}

				// The list is disposed and the entry removed when the last holder releases it.
				// Every Request must be matched by exactly one Release for the same location.
				if (lCache.RefCount <= 0)
				{
					lCache.List.Dispose();
					sLocationHierarchyCaches.Remove(aLocation.Id);
				}
			}
		}

		#region Link Specific
		public static bool CanCreateLink(IWorldItemContainer aParent)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(Link)))
			{
				return false;
			}

			return true;
		}

		public static Link CreateLink(IWorldItemContainer aParent, Point aPoint, HierarchicalModel aSelected, BusinessModel aReferencedModel = null)
		{
			var result = CreateWorldsItemWrapped<Link>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(aPoint));
			if (aReferencedModel != null && result != null)
			{
				result.Target.CurrentModel = new ModelReference<BaseModel>(aReferencedModel.Id);
			}

			return result;
		}
		#endregion

		#region Spot Specific
		public static bool CanCreateSpot(IWorldItemContainer aParent)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(Spot)))
			{
				return false;
			}

			return true;
		}

		public static Spot CreateSpot(IWorldItemContainer aParent, Point aPoint, HierarchicalModel aSelected)
		{
			return CreateWorldsItemWrapped<Spot>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(aPoint));
		}
		#endregion

		#region Path Specific
		public static bool CanCreatePath(IWorldItemContainer aParent, CreatePathArgs aArgs)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(Path)))
			{
				return false;
			}

			// A path needs at least two points.
			if (aArgs.WorldPoints.Length <= 1)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region Text Specific
		public static bool CanCreateText(IWorldItemContainer aParent, CreateTextArgs aArgs)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(LocationText)))
			{
				return false;
			}

			return true;
		}

		public static LocationText CreateLocationText(IWorldItemContainer aParent, CreateTextArgs aArgs, HierarchicalModel aSelected)
		{
			if (!CanCreateText(aParent, aArgs))
			{
				throw new ForbiddenLocationOperationException("Cannot create Text!");
			}

			List<WorldPoint> shapePoints;
			Point topLeft;
			TransformPoints(aArgs.ShapeType, aArgs.Transform, aArgs.WorldPoints, out topLeft, out shapePoints);

			var text = CreateWorldsItemWrapped<LocationText>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(topLeft), (aText => aText.FirstCreationByUser = true));

			text.Vertices.ClearAndDispose();
			text.Vertices.AddRange(shapePoints);
			var bb = CalcBoundingBox(shapePoints, false);
			if (aArgs.Width != null)
			{
				text.ForcedWidth = bb.Width;
			}
			if (aArgs.Height != null)
			{
				text.ForcedHeight = bb.Height;
			}
			Point pivot = CalculateDisplayNamePivot(text);
			text.PivotX = pivot.X;
			text.PivotY = pivot.Y;
			text.TransformPivotX = pivot.X;
			text.TransformPivotY = pivot.Y;

			return text;
		}
		#endregion

		#region Image Specific
		public static bool CanCreateImage(IWorldItemContainer aParent, CreateZoneArgs aArgs)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(LocationImage)))
			{
				return false;
			}

			// Counts every point. An image needs exactly four corners.
			if (aArgs.WorldPoints.Count(p => 1 == 1) != 4)
			{
				return false;
			}

			return true;
		}

		public static LocationImage CreateLocationImage(IWorldItemContainer aParent, CreateLocationImageArgs aArgs, HierarchicalModel aSelected)
		{
			if (!CanCreateImage(aParent, aArgs))
			{
				throw new ForbiddenLocationOperationException("Cannot create Image!");
			}

			List<WorldPoint> shapePoints;
			Point topLeft;
			// Images use the identity transform, so their points are only shifted, not rotated or
			// scaled.
			TransformPoints(aArgs.ShapeType, Matrix.Identity, aArgs.WorldPoints, out topLeft, out shapePoints);

			var image = CreateWorldsItemWrapped<LocationImage>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(topLeft), null);

			image.Vertices.ClearAndDispose();
			image.Vertices.AddRange(shapePoints);
			image.PreviewImageAsset.CurrentModel = new ModelReference<BaseModel>(aArgs.ReferencedAsset);
			image.ImageAsset.CurrentModel = new ModelReference<BaseModel>(aArgs.ReferencedAsset);
			image.DisplayName = aArgs.ReferencedAsset.DisplayName;
			// The colour comes from the asset, but the image keeps its current alpha.
			Elravo.ModelFramework.Types.Color lNewColor = new Elravo.ModelFramework.Types.Color(aArgs.ReferencedAsset.BackgroundColor);
			lNewColor.Alpha = image.BackgroundColor.Alpha;
			image.BackgroundColor = lNewColor;
			Size size = AssetManager.SafeGetImageSize(aArgs.ReferencedAsset, aArgs.Width, aArgs.Height);
			image.CachedImageWidth = (int)size.Width;
			image.CachedImageHeight = (int)size.Height;

			Point pivot = CalculateDisplayNamePivot(image);
			image.PivotX = pivot.X;
			image.PivotY = pivot.Y;
			image.TransformPivotX = pivot.X;
			image.TransformPivotY = pivot.Y;

			return image;
		}
		#endregion

		#region Transform
		private static void TransformPoints(ShapeType aShapeType, Matrix aTransform, ICollection<Point> aWorldPoints, out Point aTopLeft, out List<WorldPoint> aShapePoints)
		{
			// world coords to movie clip coords
			var inverse = aTransform;
			inverse.Invert();
			aShapePoints = new List<WorldPoint>(aWorldPoints.Count);
			double lLeft = double.PositiveInfinity;
			double lUpper = double.PositiveInfinity;
			double lRight = double.NegativeInfinity;
			double lLower = double.NegativeInfinity;
			foreach (var worldPoint in aWorldPoints)
			{
				// Converts world points into the shape's local space. WPF Matrix.Invert throws
				// InvalidOperationException when the transform has no inverse.
				var p = inverse.Transform(worldPoint);
				aShapePoints.Add(WorldPoint.MakeWorldPoint(p.X, p.Y));
				lLeft = Math.Min(lLeft, p.X);
				lUpper = Math.Min(lUpper, p.Y);
				lRight = Math.Max(lRight, p.X);
				lLower = Math.Max(lLower, p.Y);
			}

			// now the bb starts at 0/0
			foreach (var worldPoint in aShapePoints)
			{
				// WorldPoint is a class, since its members can be assigned through the foreach
				// variable. This shifts the stored points in place, so the local bounding box
				// starts at 0/0.
				worldPoint.X -= lLeft;
				worldPoint.Y -= lUpper;
			}

			// set position to TopLeft of movieclip
			aTopLeft = new Point(lLeft, lUpper);
		}
		#endregion

		#region Pivots
		public static Point CalculateDisplayNamePivot(ICShape aShapeModel)
		{
			if (aShapeModel.Vertices.Count == 0)
			{
				return new Point(0, 0);
			}

			var matrix = TransformationHelper.BuildMatrix(aShapeModel as IModelWithTransform, false);
			List<Point> points = WorldPointsToPoints(aShapeModel);
			return CalculateDisplayNamePivot(matrix, aShapeModel.ShapeType, (aShapeModel as ICDiagramItem).Position, points);
		}


		public static List<Point> WorldPointsToPoints(ICShape aShapeModel)
		{
			var points = new List<Point>();
			foreach (WorldPoint worldPoint in aShapeModel.Vertices)
			{
				points.Add(new Point(worldPoint.X, worldPoint.Y));
			}
			return points;
		}

		public static void ReplaceWorldPoints(ICShape aShape, List<Point> aNewPoints, bool aRecalculateBounds = true, HashSet<int> aKeepIndices = null)
		{
			aShape.Vertices.ClearAndDispose();
			for (int i = 0; i < aNewPoints.Count; i++)
			{
				// if aKeepIndices is null, we want to keep all of them. Else we need the index.
				if (aKeepIndices == null || aKeepIndices.Contains(i))
				{
					// A null aKeepIndices keeps all points, which matches DouglasPeuckerReduction2
					// returning null when nothing was dropped.
					aShape.Vertices.Add(WorldPoint.MakeWorldPoint(aNewPoints[i].X, aNewPoints[i].Y));
				}
			}

			if (aRecalculateBounds)
			{
				FixupVerticesAndPosition(aShape);
			}
		}

		#region W/r/t MakeOutline()
		/// <summary>
		/// Check whether a 2 dimensional point is in a polygon.
		/// </summary>
		/// <param name="aVertices">The array of points. No duplicate point allowed</param>
		/// <param name="aPoint">The point to check</param>
		/// <returns>Returns true if the point is in the polygon</returns>
		public static bool IsPointInPolygon(List<Point> aVertices, Point aPoint)
		{
			try
			{
				bool lIsPointInside = false;

				// j starts at the last vertex so the closing edge is included. An empty list never
				// enters the loop and yields false.
				for (int i = 0, j = aVertices.Count - 1; i < aVertices.Count; j = i++)
				{
					Point lPoint = aVertices[i];
					if (lPoint.Y > aPoint.Y != aVertices[j].Y > aPoint.Y)
					{
						// Ray casting with the even-odd rule: each edge crossed to the right of
						// the point flips the result. The enclosing test ensures the two Y values
						// differ, so this division is never by zero.
						if (aPoint.X < (aVertices[j].X - aVertices[i].X) * (aPoint.Y - aVertices[i].Y) / (aVertices[j].Y - aVertices[i].Y) + aVertices[i].X)
						{
							// invert lIsPointInside
							lIsPointInside = !lIsPointInside;
						}
					}
				}

				return lIsPointInside;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Converts a polygon into its bounding rectangle.
		/// </summary>
		/// <param name="aShape">The shape to convert</param>
		/// <returns>Returns the new rectangle</returns>
		public static List<Point> PolygonToRectangle(ICShape aShape)
		{
			var lRect = CalcBoundingBox(aShape.Vertices, false);

			List<Point> lPoints = new List<Point> { new Point(lRect.Left, lRect.Top),
																		  new Point(lRect.Right, lRect.Top),
																		  new Point(lRect.Right, lRect.Bottom),
																		  new Point(lRect.Left, lRect.Bottom) };

			return lPoints;
		}

		/// <summary>
		/// Converts a circle into a rectangle.
		/// </summary>
		/// <param name="aShape">The circle to convert</param>
		/// <returns>Returns the new rectangle</returns>
		public static List<Point> CircleToRectangle(ICShape aShape)
		{
			var lRad = new Vector(aShape.Vertices[1].X - aShape.Vertices[0].X, aShape.Vertices[1].Y - aShape.Vertices[0].Y);
			var lCenter = aShape.Vertices[0];
			double lRadius = lRad.Length;

			List<Point> lPoints = new List<Point> { new Point(lCenter.X-lRadius, lCenter.Y-lRadius),
																		  new Point(lCenter.X+lRadius, lCenter.Y-lRadius),
																		  new Point(lCenter.X+lRadius, lCenter.Y+lRadius),
																		  new Point(lCenter.X-lRadius, lCenter.Y+lRadius) };

			return lPoints;
		}

		public static List<Point> CircleToPolygon(ICShape aShape, int aNumPoints = 72)
		{
			// The point count is clamped to 8..256. The default of 72 gives one point every 5
			// degrees.
			aNumPoints = Math.Min(Math.Max(aNumPoints, 8), 256);

			var lRad = new Vector(aShape.Vertices[1].X - aShape.Vertices[0].X, aShape.Vertices[1].Y - aShape.Vertices[0].Y);
			var lCenter = aShape.Vertices[0];
			double lRadius = lRad.Length;
			List<Point> lPoints = new List<Point>();

			double lHop = 2 * Math.PI / aNumPoints;
			for (double lAngle = 0.0; lAngle < 2.0 * Math.PI; lAngle += lHop)
			{
				lPoints.Add(new Point(lCenter.X + Math.Cos(lAngle) * lRadius,
																		  lCenter.Y + Math.Sin(lAngle) * lRadius));
			}

			return lPoints;
		}

		public static List<Point> PolygonToCircle(ICShape aShape)
		{
			var lRect = CalcBoundingBox(aShape.Vertices, false);

			// The circle is centred in the bounding box. Its radius is half the shorter side, and
			// the rim point lies on the diagonal towards the bottom-right corner. Example: a 4 x 2
			// box gives centre (2, 1) and radius 1.
			var lCenter = new Point((lRect.TopLeft.X + lRect.BottomRight.X) * 0.5, (lRect.TopLeft.Y + lRect.BottomRight.Y) * 0.5);
			var lDir = new Point(lRect.BottomRight.X - lCenter.X, lRect.BottomRight.Y - lCenter.Y);
			var lLenght = Math.Sqrt(lDir.X * lDir.X + lDir.Y * lDir.Y);
			lDir.X /= lLenght;
			lDir.Y /= lLenght;

			var lRadius = Math.Min(Math.Abs(lRect.TopLeft.X - lRect.BottomRight.X), Math.Abs(lRect.TopLeft.Y - lRect.BottomRight.Y)) * 0.5;

			var lRadPoint = new Point(lCenter.X + lDir.X * lRadius, lCenter.Y + lDir.Y * lRadius);

			return new List<Point>() { new Point(lCenter.X, lCenter.Y), new Point(lRadPoint.X, lRadPoint.Y) };
		}
		#endregion

		public static Point CalculateDisplayNamePivot(Matrix aMatrix, ShapeType aShapeType, Point aPosition, List<Point> aPoints)
		{
			switch (aShapeType)
			{
				case ShapeType.Circle:
					// A circle's vertex 0 lies at the local origin after normalisation, so the
					// origin is its centre.
					return new Point(0, 0);

				case ShapeType.Path:
					if (aPoints.Count < 2)
					{
						return new Point(0, 0);
					}

					// transform world points
					List<Point> worldPoints = new List<Point>(aPoints.Count);
					foreach (Point p in aPoints)
					{
						worldPoints.Add(aMatrix.Transform(p));
					}

					// build distances between the points
					double[] lDists = new double[worldPoints.Count - 1];
					double lDist = 0;
					for (int i = 0; i < worldPoints.Count - 1; i++)
					{
						var toLength = worldPoints[i + 1] - new Point(worldPoints[i].X, worldPoints[i].Y);
						lDists[i] = toLength.Length;
						lDist += toLength.Length;
					}

					// find the final pivot position - half way along the path.
					double lSum = 0;
					double lHalf = lDist / 2;
					int lIndex = 0;
					// Walks the segments until the running length reaches half the path length,
					// then interpolates inside that segment. Example: segment lengths 3 and 5 give
					// a total of 8 and a half of 4; segment 0 is passed (3 < 4), then lLerp = (4 -
					// 3) / 5 = 0.2 along segment 1.
					while (lSum + lDists[lIndex] < lHalf) { lSum += lDists[lIndex]; lIndex++; }
					double lLerp = (lHalf - lSum) / lDists[lIndex];
					var lPointOnPath = new Point(worldPoints[lIndex].X + (worldPoints[lIndex + 1].X - worldPoints[lIndex].X) * lLerp, worldPoints[lIndex].Y + (worldPoints[lIndex + 1].Y - worldPoints[lIndex].Y) * lLerp);
					// (dy, -dx) is the segment direction turned by 90 degrees. The label is pushed
					// this far by MaxLineWidth so it sits beside the widest possible line instead
					// of on top of it.
					var lPerpDir = new Vector(worldPoints[lIndex + 1].Y - worldPoints[lIndex].Y, worldPoints[lIndex].X - worldPoints[lIndex + 1].X);
					lPerpDir.Normalize();
					var lShiftedPointOnPath = new Point(lPointOnPath.X + lPerpDir.X * MaxLineWidth, lPointOnPath.Y + lPerpDir.Y * MaxLineWidth);
					return lShiftedPointOnPath;

				default:
				case ShapeType.Rectangle:
					// calculate the actual bb
					var lTopLeft = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
					var lBottomRight = new Point(Double.NegativeInfinity, Double.NegativeInfinity);
					foreach (Point p in aPoints)
					{
						lTopLeft.X = Math.Min(lTopLeft.X, p.X);
						lTopLeft.Y = Math.Min(lTopLeft.Y, p.Y);
						lBottomRight.X = Math.Max(lBottomRight.X, p.X);
						lBottomRight.Y = Math.Max(lBottomRight.Y, p.Y);
					}

					var lWidth = lBottomRight.X - lTopLeft.X;
					var lHeight = lBottomRight.Y - lTopLeft.Y;
					// Uses half the width and height, not the box centre. This assumes the local
					// vertices start at the origin, which TransformPoints and
					// FixupVerticesAndPosition ensure.
					Point lFinalPivot = new Point(lWidth * 0.5, lHeight * 0.5);
					lFinalPivot = aMatrix.Transform(lFinalPivot);

					return lFinalPivot;
			}
		}
		#endregion

		#region Path Specific
		public static Path CreatePath(IWorldItemContainer aParent, CreatePathArgs aArgs, HierarchicalModel aSelected)
		{
			if (!CanCreatePath(aParent, aArgs))
			{
				throw new ForbiddenLocationOperationException("Cannot create path!");
			}

			List<WorldPoint> shapePoints;
			Point topLeft;

			ICollection<Point> points = aArgs.WorldPoints;
			double tolerance = GetPathReductionTolerance();
			// Reduction needs at least three points and a positive tolerance.
			if (points.Count > 2 && tolerance > 0)
			{
				// fit points are returned in world space, but we need them in transform space which happens in the next steps!
				points = DouglasPeuckerReduction(new List<Point>(points), tolerance);
			}

			TransformPoints(ShapeType.Path, aArgs.Transform, points, out topLeft, out shapePoints);


			var path = CreateWorldsItemWrapped<Path>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(topLeft));

			path.Vertices.ClearAndDispose();
			path.Vertices.AddRange(shapePoints);
			var pivot = CalculateDisplayNamePivot(path);
			path.PivotX = pivot.X;
			path.PivotY = pivot.Y;
			var bb = CalcBoundingBox(path.Vertices, false);
			// The transform pivot is the centre of the path's local bounding box, while the
			// display name pivot lies beside the path.
			path.TransformPivotX = bb.Width / 2.0;
			path.TransformPivotY = bb.Height / 2.0;

			return path;
		}
		#endregion

		#region Zone Specific
		public static bool CanCreateZone(IWorldItemContainer aParent, CreateZoneArgs aArgs)
		{
			if (!EditHelper.Instance.IsCreatingAllowed((BusinessModel)aParent, typeof(Zone)))
			{
				return false;
			}

			// Circles need a centre and a rim point, polygon-like shapes need at least three
			// points, and a spot needs exactly one.
			switch (aArgs.ShapeType)
			{
				case ShapeType.Circle:
					if (aArgs.WorldPoints.Length != 2)
					{
						return false;
					}
					break;

				case ShapeType.Rectangle:
				case ShapeType.Path:
				case ShapeType.Polygon:
					if (aArgs.WorldPoints.Length <= 2)
					{
						return false;
					}
					break;

				case ShapeType.Spot:
					if (aArgs.WorldPoints.Length != 1)
					{
						return false;
					}
					break;

				default:
					return false;
			}

			return true;
		}

		public static Zone CreateZone(IWorldItemContainer aParent, CreateZoneArgs aArgs, HierarchicalModel aSelected)
		{
			if (!CanCreateZone(aParent, aArgs))
			{
				throw new ForbiddenLocationOperationException("Cannot create zone!");
			}

			List<WorldPoint> shapePoints;
			Point topLeft;
			TransformPoints(aArgs.ShapeType, aArgs.Transform, aArgs.WorldPoints, out topLeft, out shapePoints);

			var zone = CreateWorldsItemWrapped<Zone>(aParent, (IWorldsItem)aSelected, true, new UiCreationInfo(topLeft));
			// Rectangle zones are stored as polygons.
			zone.ShapeType = aArgs.ShapeType == ShapeType.Rectangle ? ShapeType.Polygon : aArgs.ShapeType;
			zone.Vertices.ClearAndDispose();
			zone.Vertices.AddRange(shapePoints);
			Point pivot = CalculateDisplayNamePivot(zone);
			zone.PivotX = pivot.X;
			zone.PivotY = pivot.Y;
			zone.TransformPivotX = pivot.X;
			zone.TransformPivotY = pivot.Y;

			return zone;
		}

		public static Point[] RectToPoints(double aTopX, double aTopY, double aWidth, double aHeight)
		{
			return new[]
			       {
				       new Point(aTopX, aTopY),
				       new Point(aTopX + aWidth, aTopY),
				       new Point(aTopX + aWidth, aTopY + aHeight),
				       new Point(aTopX, aTopY + aHeight)
			       };
		}
		#endregion

		#region Rect Calculation
		public static Rect CalcBoundingBox(ICShape aShape)
		{
			return CalcBoundingBox(aShape.Vertices, aShape.ShapeType == ShapeType.Circle);
		}

		public static Rect CalcBoundingBox(IList<WorldPoint> aVertices, bool aCircle)
		{
			if (aCircle)
			{
				// Vertex 0 is the circle's centre and vertex 1 lies on the rim. Example: centre
				// (10, 10) and rim (13, 14) give r = 5 and the rect (5, 5, 10, 10).
				var p1 = new Point(aVertices[0].X, aVertices[0].Y);
				var p2 = new Point(aVertices[1].X, aVertices[1].Y);
				var r = (p1 - p2).Length;
				var d = r * 2;

				return new Rect(p1.X - r, p1.Y - r, d, d);
			}

			var lTopLeft = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
			var lBottomRight = new Point(Double.NegativeInfinity, Double.NegativeInfinity);
			foreach (var p in aVertices)
			{
				lTopLeft.X = Math.Min(lTopLeft.X, p.X);
				lTopLeft.Y = Math.Min(lTopLeft.Y, p.Y);
				lBottomRight.X = Math.Max(lBottomRight.X, p.X);
				lBottomRight.Y = Math.Max(lBottomRight.Y, p.Y);
			}

			return new Rect(lTopLeft, lBottomRight);
		}

		public static Rect CalcTransformedBoundingBox(ICShape aModel, bool aTranslate)
		{
			// circle needs different handling, since transformation of vertices is more complex (with scaling and rotation for example it's just two points)
			if (aModel.ShapeType == ShapeType.Circle)
			{
				var lTransformable = aModel as IModelWithTransform;
				var lDiagramItem = aModel as DiagramItem;
				if (lTransformable == null || lDiagramItem == null)
				{
					// Without transform data and a position, no bounding box can be derived, so
					// Rect.Empty is returned.
					return Rect.Empty;
				}

				var lStart = new Point(aModel.Vertices[0].X, aModel.Vertices[0].Y);
				var lEnd = new Point(aModel.Vertices[1].X, aModel.Vertices[1].Y);
				var lRadius = (lStart - lEnd).Length;

				Vector lXAxis = new Vector(lTransformable.TransformXAxisX, lTransformable.TransformXAxisY);
				Vector lYAxis = new Vector(lTransformable.TransformYAxisX, lTransformable.TransformYAxisY);

				var x1 = Vector.AngleBetween(lXAxis, new Vector(1, 0));
				// Vector.AngleBetween yields NaN when an axis has zero length. Such an axis is
				// treated as not rotated.
				var transformangle = (lTransformable.TransformRotation - (double.IsNaN(x1) ? 0.0 : x1)) * Math.PI / 180.0; // angle between scale factor X and horizontal axis (plus rotation)

				var x2 = Vector.AngleBetween(lYAxis, new Vector(0, -1));
				var angle = (lTransformable.TransformRotation + 90 - (double.IsNaN(x2) ? 0.0 : x2)) * Math.PI / 180.0; // angle between scale factor Y and vertical axis (plus rotation)

				var lMajorAxis = lRadius * lXAxis.Length;
				var lMinorAxis = lRadius * lYAxis.Length;

				var lMajorX = lMajorAxis * Math.Cos(transformangle);
				var lMajorY = lMajorAxis * Math.Sin(transformangle);

				var lMinorX = lMinorAxis * Math.Cos(angle);
				var lMinorY = lMinorAxis * Math.Sin(angle);

				// A rotated and scaled circle is an ellipse. Its half extents are the lengths of
				// the projections of both semi-axes onto x and y.
				var halfWidth = Math.Sqrt(lMajorX * lMajorX + lMinorX * lMinorX);
				var halfHeight = Math.Sqrt(lMajorY * lMajorY + lMinorY * lMinorY);

				var result = new Rect(-halfWidth, -halfHeight, 2 * halfWidth, 2 * halfHeight);

				if (aTranslate)
				{
					result.Offset(lDiagramItem.Position.X, lDiagramItem.Position.Y);
				}

				return result;
			}
			else
			{
				var lTopLeft = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
				var lBottomRight = new Point(Double.NegativeInfinity, Double.NegativeInfinity);

				var lMatrix = TransformationHelper.BuildMatrix(aModel as IModelWithTransform, aTranslate);

				foreach (var p in aModel.Vertices)
				{
					var lPoint = lMatrix.Transform(new Point(p.X, p.Y));
					lTopLeft.X = Math.Min(lTopLeft.X, lPoint.X);
					lTopLeft.Y = Math.Min(lTopLeft.Y, lPoint.Y);
					lBottomRight.X = Math.Max(lBottomRight.X, lPoint.X);
					lBottomRight.Y = Math.Max(lBottomRight.Y, lPoint.Y);
				}

				return new Rect(lTopLeft, lBottomRight);
			}
		}
		#endregion

		#region Shape Geometry
		public static bool ShapeIsRectangle(ICShape aShape)
		{
			if (aShape.Vertices.Count == 4)
			{
				var left = aShape.Vertices[0].X;
				var top = aShape.Vertices[0].Y;
				var right = aShape.Vertices[0].X;
				var bottom = aShape.Vertices[0].Y;

				foreach (var vertex in aShape.Vertices)
				{
					left = Math.Min(left, vertex.X);
					top = Math.Min(top, vertex.Y);
					right = Math.Max(right, vertex.X);
					bottom = Math.Max(bottom, vertex.Y);
				}

				foreach (var vertex in aShape.Vertices)
				{
					// Each vertex must lie on a left or right edge and on a top or bottom edge,
					// which means on an axis-aligned corner. The comparison is exact.
					if (vertex.X != left && vertex.X != right)
					{
						return false;
					}
					if (vertex.Y != top && vertex.Y != bottom)
					{
						return false;
					}
				}

				return true;
			}
			return false;
		}
		#endregion

		#region Spot Specific
		/// <summary>
		/// Queries the effective spot style kind for the spot or location of the spot.
		/// </summary>
		/// <param name="aSpot">The Spot to check</param>
		/// <param name="aLocation">The parent Location (optional). Can be null, which means it will be queried by the aSpot object</param>
		/// <returns>Returns the effective SpotStyleKind value</returns>
		public static SpotStyleKinds GetEffectiveSpotStyleKind(this Spot aSpot, Location aLocation = null)
		{
			if (aSpot != null && aSpot.SpotStyleKind != SpotStyleKinds.Inherited)
			{
				return aSpot.SpotStyleKind;
			}

			// The style is resolved from the spot, then its location, then the project settings,
			// and finally Flag. A null spot is allowed.
			if (aLocation == null && aSpot != null)
			{
				aLocation = aSpot.FindAncestor<Location>();
			}

			if (aLocation != null && aLocation.SpotStyleKind != SpotStyleKinds.Inherited)
			{
				return aLocation.SpotStyleKind;
			}

			var lProjectLocationSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().FirstOrDefault();
			if (lProjectLocationSettings != null)
			{
				return lProjectLocationSettings.SpotStyleKind;
			}

			return SpotStyleKinds.Flag;
		}

		/// <summary>
		/// Queries the effective spot size for the spot or location of the spot.
		/// </summary>
		/// <param name="aSpot">The Spot to check</param>
		/// <param name="aLocation">The parent Location (optional). Can be null, which means it will be queried by the aSpot object</param>
		/// <returns>Returns the effective LocationMarkerSizes value</returns>
		public static LocationMarkerSizes GetEffectiveSpotStyleSize(this Spot aSpot, Location aLocation = null)
		{
			if (aSpot != null && aSpot.SpotStyleSize != LocationMarkerSizes.Inherited)
			{
				return aSpot.SpotStyleSize;
			}

			if (aLocation == null && aSpot != null)
			{
				aLocation = aSpot.FindAncestor<Location>();
			}

			if (aLocation != null && aLocation.SpotStyleSize != LocationMarkerSizes.Inherited)
			{
				return aLocation.SpotStyleSize;
			}

			var lProjectLocationSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().FirstOrDefault();
			if (lProjectLocationSettings != null)
			{
				return lProjectLocationSettings.SpotStyleSize;
			}

			return LocationMarkerSizes.Large;
		}
		#endregion

		public static LinkStyleKinds GetEffectiveLinkStyleKind(this Link aLink, Location aLocation = null)
		{
			if (aLink != null && aLink.LinkStyleKind != LinkStyleKinds.Inherited)
			{
				return aLink.LinkStyleKind;
			}

			if (aLocation == null && aLink != null)
			{
				aLocation = aLink.FindAncestor<Location>();
			}

			if (aLocation != null && aLocation.LinkStyleKind != LinkStyleKinds.Inherited)
			{
				return aLocation.LinkStyleKind;
			}

			var lProjectLocationSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().FirstOrDefault();
			if (lProjectLocationSettings != null)
			{
				return lProjectLocationSettings.LinkStyleKind;
			}

			return LinkStyleKinds.PreviewImage;
		}

		public static LocationMarkerSizes GetEffectiveLinkStyleSize(this Link aLink, Location aLocation = null)
		{
			if (aLink != null && aLink.LinkStyleSize != LocationMarkerSizes.Inherited)
			{
				return aLink.LinkStyleSize;
			}

			if (aLocation == null && aLink != null)
			{
				aLocation = aLink.FindAncestor<Location>();
			}

			if (aLocation != null && aLocation.LinkStyleSize != LocationMarkerSizes.Inherited)
			{
				return aLocation.LinkStyleSize;
			}

			var lProjectLocationSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().FirstOrDefault();
			if (lProjectLocationSettings != null)
			{
				return lProjectLocationSettings.LinkStyleSize;
			}

			return LocationMarkerSizes.Large;
		}

		public static string GetLocationText(LocationText aLocationText)
		{
			const int MaxLength = 35;

			// Reads at most 39 plain characters. Text longer than 35 characters is cut to 35 and
			// gets "..." added.
			String lPart = RTBMarkupUtils.GetPlain(aLocationText.Text, 39);
			bool lIsValid = !String.IsNullOrEmpty(lPart);

			if (!lIsValid)
			{
				return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Worlds.LocationText._Self_.Default");
			}
			else
			{
				String lPartFull = lPart;
				if (lPartFull.Length <= MaxLength)
				{
					lPartFull = StoryHelper.RemoveControlCharacters(lPart).Trim();
				}
				else
				{
					lPartFull = StoryHelper.RemoveControlCharacters(lPart.Substring(0, MaxLength)).Trim();
					lPartFull += "...";
				}

				return lPartFull;
			}
		}

		#region Style conversions
		public static DashStyle OutlineStyleToDashStyle(OutlineStyle aStyle)
		{
			switch (aStyle)
			{
				case OutlineStyle.Dot:
					return DashStyles.Dot;

				case OutlineStyle.Dash:
					return DashStyles.Dash;

				case OutlineStyle.DashDot:
					return DashStyles.DashDot;

				case OutlineStyle.DashDotDot:
					return DashStyles.DashDotDot;

				default:
					return DashStyles.Solid;
			}
		}
		#endregion

		#region Valid values for line width and outline size
		public static double EnsureValidLineWidth(double aLineWidth)
		{
			// Example: 25 becomes 20 and 0.5 becomes 1.
			if (aLineWidth < MinLineWidth)
			{
				return MinLineWidth;
			}
			if (aLineWidth > MaxLineWidth)
			{
				return MaxLineWidth;
			}

			return aLineWidth;
		}

		public static double EnsureValidOutlineSize(double aOutlineSize)
		{
			if (aOutlineSize < MinOutlineSize)
			{
				return MinOutlineSize;
			}
			if (aOutlineSize > MaxOutlineSize)
			{
				return MaxOutlineSize;
			}

			return aOutlineSize;
		}
		#endregion

		#region LocationImage Commands
		#region Commands - General
		private static bool IsClaimed(BaseModel aModel)
		{
			// The lock state is a nullable bool, and only an explicit true counts as claimed.
			return LockManager.Instance.IsAcquired(aModel as BusinessModel) == true;
		}

		private static bool CommonCanExecute(BusinessModel aModel)
		{
			if (aModel == null)
			{
				return false;
			}

			// must be claimed
			if (!IsClaimed(aModel))
			{
				return false;
			}

			return true;
		}
		#endregion

		#region ClearClipRect
		public static bool CanExecuteClearClipRect(LocationImage aImage)
		{
			if (!CommonCanExecute(aImage))
			{
				return false;
			}

			// The clip rect is normalised to the image (0..1), and NoClipRect covers the whole
			// image, so there is nothing to clear.
			if (aImage.ClipRect == NoClipRect)
			{
				return false;
			}

			return true;
		}

		public static void ExecuteClearClipRect(LocationImage aImage)
		{
			if (!CanExecuteClearClipRect(aImage))
			{
				return;
			}

			// fetch the current image asset
			var lImageAsset = aImage.ImageAsset.CurrentModel.Model as ZenreLio.Assets.Asset;
			if (aImage.ImageAsset.IsCurrentModelValid == false || lImageAsset == null)
			{
				return;
			}

			// if we have no cached width, we need to info
			Size lSize;
			// A cached size of zero or less means unknown, so the unscaled asset size is read
			// instead. If that is also unusable, nothing is changed.
			if (aImage.CachedImageWidth <= 0 || aImage.CachedImageHeight <= 0)
			{
				// fetch the size without scaling
				lSize = AssetManager.SafeGetImageSize(lImageAsset, 0, 0);
				if (lSize.Width <= 0 || lSize.Height <= 0)
				{
					return;
				}
			}
			else
			{
				lSize = new Size(aImage.CachedImageWidth, aImage.CachedImageHeight);
			}

			// relcalculate p1
			Vector lDiffVec = new Vector(-aImage.ClipRect.Left * lSize.Width, -aImage.ClipRect.Top * lSize.Height);

			Matrix lMatrix = TransformationHelper.BuildMatrix(aImage, false);
			// The offset goes through the rotation and scale matrix without translation, so the
			// position moves along the image's own axes. The visible content stays put while the
			// vertices grow to the full image.
			var v2 = lMatrix.Transform(lDiffVec);
			Point lNewPosition = new Point(aImage.Position.X + v2.X, aImage.Position.Y + v2.Y);

			GWrappingOrderTransaction<WrappingOrder>.Do(aImage, String.Empty,
				() =>
				{
					// Image vertices run top-left, top-right, bottom-right, bottom-left, as in
					// RectToPoints, with vertex 0 at the origin. Only the far coordinates are set.
					aImage.Vertices[1].X = lSize.Width;
					aImage.Vertices[2].X = lSize.Width;
					aImage.Vertices[2].Y = lSize.Height;
					aImage.Vertices[3].Y = lSize.Height;

					aImage.Position = lNewPosition;
					SetImageClipRect(aImage, new Rect(0, 0, 1, 1));
				});
		}
		#endregion

		#region Change Images
		public static bool CanExecuteChangeImage(LocationImage aImage)
		{
			return CommonCanExecute(aImage);
		}

		public static bool ExecuteChangeImage(LocationImage aImage, ZenreLio.Assets.Asset aReferencedImageAsset)
		{
			// ensure height and width are not zero
			Size lSize = AssetManager.SafeGetImageSize(aReferencedImageAsset, 0, 0);
			// Assets with no measurable size are refused, and the image keeps its previous asset.
			if (lSize.Height == 0.0 || lSize.Width == 0.0)
			{
				return false;
			}

			aImage.ImageAsset.CurrentModel = new ModelReference<BaseModel>(aReferencedImageAsset);
			return true;
		}
		#endregion

		#region ResetAspect
		private static bool CommonResetAspectCanExecute(LocationImage aImage, out Size aCurrentSize)
		{
			aCurrentSize = new Size();

			if (!CommonCanExecute(aImage))
			{
				return false;
			}

			if (aImage.ImageAsset == null || aImage.ImageAsset.IsCurrentModelValid == false)
			{
				return false;
			}

			aCurrentSize = AssetManager.SafeGetImageSize(aImage.ImageAsset.CurrentModel.Model as ZenreLio.Assets.Asset, 0, 0);
			if (aCurrentSize.Width == 0 || aCurrentSize.Height == 0)
			{
				return false;
			}

			return true;
		}

		public static bool CanExecuteResetAspectHorizontal(LocationImage aImage)
		{
			Size lCurrentSize;
			return CommonResetAspectCanExecute(aImage, out lCurrentSize);
		}

		public static void ExecuteResetAspectHorizontal(LocationImage aImage)
		{
			ResetAspect(aImage, true);
		}

		public static bool CanExecuteResetAspectVertical(LocationImage aImage)
		{
			Size lCurrentSize;
			return CommonResetAspectCanExecute(aImage, out lCurrentSize);
		}

		public static void ExecuteResetAspectVertical(LocationImage aImage)
		{
			ResetAspect(aImage, false);
		}

		/// <summary>
		/// Resets the aspect ratio of the image to match the supplied image asset
		/// </summary>
		/// <param name="aImage">Location image whose ratio is to be reset</param>
		/// <param name="aHorizontal">True for Horizontal, false otherwise</param>
		private static void ResetAspect(LocationImage aImage, bool aHorizontal)
		{
			// get current image size
			Size lImageSize;
			if (!CommonResetAspectCanExecute(aImage, out lImageSize))
			{
				return;
			}

			GWrappingOrderTransaction<WrappingOrder>.Do(aImage, String.Empty,
				() =>
				{
					// our current size could be different from what's actually in the vertex space, because eg. rotation could have been add.
					Size lCurrentSize = new Size(aImage.Vertices[1].X, aImage.Vertices[3].Y);

					// calculate the scale factors to get from the currently displayed size to the image's true size.
					var lWidthScale = lCurrentSize.Width / aImage.ClipRect.Width / aImage.CachedImageWidth;
					var lHeightScale = lCurrentSize.Height / aImage.ClipRect.Height / aImage.CachedImageHeight;

					// now scale it back to the asset's size
					var lWidthScaleAssetSize = aImage.CachedImageWidth / lImageSize.Width;
					var lHeightScaleAssetSize = aImage.CachedImageHeight / lImageSize.Height;

					var lResultingWidthScale = lWidthScale * lWidthScaleAssetSize;
					var lResultingHeightScale = lHeightScale * lHeightScaleAssetSize;

					var lTransformXAxis = new System.Windows.Vector(aImage.TransformXAxisX, aImage.TransformXAxisY);
					var lTransformYAxis = new System.Windows.Vector(aImage.TransformYAxisX, aImage.TransformYAxisY);

					// scale axes to match that value.
					lTransformXAxis *= lResultingWidthScale;
					lTransformYAxis *= lResultingHeightScale;

					if (aHorizontal)
					{
						// copy the width of the axis to the height axis to scale up/down and maintain an exact copy of the transformation
						lTransformYAxis.Normalize();
						lTransformYAxis *= lTransformXAxis.Length;
					}
					else
					{
						// copy the height of the axis to the width axis to scale up/down and maintain an exact copy of the transformation
						lTransformXAxis.Normalize();
						lTransformXAxis *= lTransformYAxis.Length;
					}

					// now calc the size after clipping and update the vertex positions accordingly.
					var lSizeAfterClipping = new Size(aImage.ClipRect.Width * lImageSize.Width, aImage.ClipRect.Height * lImageSize.Height);
					aImage.Vertices[1].X = lSizeAfterClipping.Width;
					aImage.Vertices[2].X = lSizeAfterClipping.Width;
					aImage.Vertices[2].Y = lSizeAfterClipping.Height;
					aImage.Vertices[3].Y = lSizeAfterClipping.Height;

					aImage.CachedImageWidth = (int)lImageSize.Width;
					aImage.CachedImageHeight = (int)lImageSize.Height;

					// fixup pivot positions
					// calculate the scale factors used for adjusting the axis
					var lScaleWidth = lTransformXAxis.Length / (new System.Windows.Vector(aImage.TransformXAxisX, aImage.TransformXAxisY)).Length;
					var lScaleHeight = lTransformYAxis.Length / (new System.Windows.Vector(aImage.TransformYAxisX, aImage.TransformYAxisY)).Length;

					// now set the values to the axes
					aImage.TransformXAxisX = lTransformXAxis.X;
					aImage.TransformXAxisY = lTransformXAxis.Y;
					aImage.TransformYAxisX = lTransformYAxis.X;
					aImage.TransformYAxisY = lTransformYAxis.Y;

					// AdjustImagePivots builds its matrix from the image's current axes, which is
					// why the axes are assigned first.
					AdjustImagePivots(aImage, lScaleWidth, lScaleHeight);
				});
		}
		#endregion

		public static void SetImageClipRect(LocationImage aImage, Rect aClipRect)
		{
			// The ratio of the new clip size to the old one. Example: a width going from 0.5 to 1
			// gives a scale of 2. It must be read before ClipRect is overwritten.
			var lScaleWidth = aClipRect.Width / aImage.ClipRect.Width;
			var lScaleHeight = aClipRect.Height / aImage.ClipRect.Height;

			aImage.ClipRect = aClipRect;

			AdjustImagePivots(aImage, lScaleWidth, lScaleHeight);
		}

		/// <summary>
		/// Adjusts all pivot positions in world space after a change in clipping rectangle
		/// </summary>
		/// <param name="aWidthScale">The horizontal scale factor</param>
		/// <param name="aHeightScale">The vertical scale factor</param>
		private static void AdjustImagePivots(LocationImage aImage, double aWidthScale, double aHeightScale)
		{
			// fixup pivot positions
			Matrix lTransform = TransformationHelper.BuildMatrix(aImage, false);
			Matrix lTransformInverse = lTransform;
			lTransformInverse.Invert();
			// Pivots are stored in transformed space. They are taken back to local space, scaled
			// there, and transformed again.
			Point lOffsetTransform = lTransformInverse.Transform(new Point(aImage.TransformPivotX, aImage.TransformPivotY));
			lOffsetTransform.X *= aWidthScale;
			lOffsetTransform.Y *= aHeightScale;
			Point lFinalTransform = lTransform.Transform(lOffsetTransform);
			aImage.TransformPivotX = lFinalTransform.X;
			aImage.TransformPivotY = lFinalTransform.Y;

			if (aImage.AutoPivot)
			{
				Point lPivot = CalculateDisplayNamePivot(aImage);
				aImage.PivotX = lPivot.X;
				aImage.PivotY = lPivot.Y;
			}
			else
			{
				lOffsetTransform = lTransformInverse.Transform(new Point(aImage.PivotX, aImage.PivotY));
				lOffsetTransform.X *= aWidthScale;
				lOffsetTransform.Y *= aHeightScale;
				lFinalTransform = lTransform.Transform(lOffsetTransform);
				aImage.PivotX = lFinalTransform.X;
				aImage.PivotY = lFinalTransform.Y;
			}
		}

		/// <summary>
		/// Asserts the passed image asset can be used as a location image.
		/// </summary>
		/// <param name="aImage">The image asset to check</param>
		/// <returns>null on success, else an error message</returns>
		public static string GetLocationImageError(ZenreLio.Assets.Asset aImage, bool aCheckBrush = true)
		{
			string lResultText = null;
			AssetStateEx lState = AssetManager.GetAssetState(aImage);
			// Checks run in order and the first failure wins. The function returns a text key, not
			// a message. The brush check comes last and is optional because it loads the image.
			if (lState == AssetStateEx.Pending || lState == AssetStateEx.Working)
			{
				lResultText = "Elravo.ModelsEx.Errors.LocationImage.Processing.Text";
			}
			else if (lState != AssetStateEx.Ok)
			{
				lResultText = "Elravo.ModelsEx.Errors.LocationImage.WrongState.Text";
			}
			else if (!AssetManager.IsWICSupportedFile(aImage))
			{
				lResultText = "Elravo.ModelsEx.Errors.LocationImage.NoWIC.Text";
			}
			else if (!System.IO.File.Exists(AssetManager.GetFullFilePath(aImage)))
			{
				lResultText = "Elravo.ModelsEx.Errors.LocationImage.FileNotFound.Text";
			}
			else if (aCheckBrush && ZenreLio.Assets.BitmapImageCache.GetImageBrush(aImage) == null)
			{
				lResultText = "Elravo.ModelsEx.Errors.LocationImage.Corrupt.Text";
			}

			return lResultText;
		}

		/// <summary>
		/// Checks if the supplied image is valid for use as a location image
		/// </summary>
		/// <param name="aImage">The image to check</param>
		/// <param name="aCheckBrush">If true, the image will be checked for internal errors. This can take some time and needs execution in the UI Thread!</param>
		public static bool IsValidLocationImage(ZenreLio.Assets.Asset aImage, bool aCheckBrush = true)
		{
			string lResultText = GetLocationImageError(aImage, aCheckBrush);
			if (!String.IsNullOrEmpty(lResultText))
			{
				MessageBoxEx.Show(lResultText, null, MessageBoxImage.Error);
				return false;
			}
			return true;
		}
		#endregion

		#region Rect Validation
		/// <summary>
		/// Internally rounds the passed value to 2 decimals and converts it to a string.
		/// </summary>
		/// <param name="aValue">The value to convert</param>
		/// <returns>The converted value</returns>
		public static string GetRoundedString(Double aValue)
		{
			// Midpoints round away from zero, so 0.125 becomes "0.13". The current UI culture
			// formats the number.
			return Math.Round(aValue, 2, MidpointRounding.AwayFromZero).ToString(RootModel.Instance.TextRepository.CurrentCulture.NumberFormat);
		}

		/// <summary>
		/// Checks whether the passed rect is a valid view rect. Note that this rect must be implied to be such, since empty values are sometimes valid!
		/// </summary>
		/// <param name="aRect">The rect to check, where values are 0..1</param>
		/// <returns>True if the rect is valid, else on error</returns>
		public static bool IsValidViewRect(Rect aRect)
		{
			// outside?
			if (aRect.Left < 0)
			{
				return false;
			}
			if (aRect.Top < 0)
			{
				return false;
			}
			if (aRect.Right > 1)
			{
				return false;
			}
			if (aRect.Bottom > 1)
			{
				return false;
			}

			// wrong dimension?
			if (aRect.Left >= aRect.Right)
			{
				return false;
			}
			if (aRect.Top >= aRect.Bottom)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Path Reduction
		/// <summary>
		/// Douglas-Peucker line simplification.
		/// 
		/// Runs a simple Douglas Peucker simplification to only keep the points needed to keep the shape basically appearing unchanged.
		/// Source: http://en.wikipedia.org/wiki/Ramer%E2%80%93Douglas%E2%80%93Peucker_algorithm
		/// </summary>
		/// <param name="aPoints">Point list, assumed to be in pixel space! 2D list</param>
		/// <param name="aTolerance">Pixel distance to the majority of the line allorwed.  There may still be points further than this value, 
		/// but all points are within this value.  Root mean square deviation.</param>
		/// <returns>The reduced points (ignoring indices)</returns>
		public static List<Point> DouglasPeuckerReduction(List<Point> aPoints, Double aTolerance)
		{
			if (aPoints == null || aPoints.Count < 3)
			{
				// Lists with fewer than 3 points come back as the same instance.
				return aPoints;
			}

			int firstPointIndex = 0;
			int lastPointIndex = aPoints.Count - 1;

			// make a list of point indices to keep, start out with first & last points
			List<int> pointIndexsToKeep = new List<int> { firstPointIndex, lastPointIndex };

			// handle degenerate case
			while (lastPointIndex > firstPointIndex && aPoints[firstPointIndex].Equals(aPoints[lastPointIndex]))
			{
				lastPointIndex--;
			}


			DouglasPeuckerReduction(aPoints, firstPointIndex, lastPointIndex, aTolerance, ref pointIndexsToKeep);

			List<Point> returnPoints;
			if (pointIndexsToKeep.Count < aPoints.Count)
			{
				returnPoints = new List<Point>();
				pointIndexsToKeep.Sort();
				foreach (int index in pointIndexsToKeep)
				{
					returnPoints.Add(aPoints[index]);
				}
			}
			else
			{
				// When nothing was removed, the input instance is returned, not a copy.
				return aPoints;
			}

			return returnPoints;
		}

		/// <summary>
		/// Like the normal DouglasPeuckerReduction, but only returning the fit index list
		/// </summary>
		/// <param name="aPoints">Point list, assumed to be in pixel space! 2D list</param>
		/// <param name="aTolerance">Pixel distance to the majority of the line allorwed.  There may still be points further than this value, 
		/// but all points are within this value.  Root mean square deviation.</param>
		/// <returns>The indices of the points to keep, or null if all points are kept</returns>
		public static HashSet<int> DouglasPeuckerReduction2(List<Point> aPoints, Double aTolerance)
		{
			if (aPoints == null || aPoints.Count < 3)
			{
				return null;
			}

			int firstPointIndex = 0;
			int lastPointIndex = aPoints.Count - 1;

			// make a list of point indices to keep, start out with first & last points
			List<int> pointIndexsToKeep = new List<int> { firstPointIndex, lastPointIndex };

			// handle degenerate case
			while (lastPointIndex > firstPointIndex && aPoints[firstPointIndex].Equals(aPoints[lastPointIndex]))
			{
				lastPointIndex--;
			}


			DouglasPeuckerReduction(aPoints, firstPointIndex, lastPointIndex, aTolerance, ref pointIndexsToKeep);

			// A null result means keep everything, which matches how ReplaceWorldPoints treats a
			// null aKeepIndices.
			if (pointIndexsToKeep.Count != aPoints.Count)
			{
				return new HashSet<int>(pointIndexsToKeep);
			}

			return null;
		}

		/// <summary>
		/// The recursive version of the Douglas Peucker reduction method
		/// </summary>
		/// <param name="points">Point list, 2D list</param>
		/// <param name="firstPoint">The first point of the list</param>
		/// <param name="lastPoint">The last point of the list</param>
		/// <param name="tolerance">The maximum distance a point may have from the line before it is kept</param>
		/// <param name="pointIndexsToKeep">The indices up to which we are keeping the points inbetween</param>
		private static void DouglasPeuckerReduction(List<Point> points, Int32 firstPoint, Int32 lastPoint, double tolerance, ref List<int> pointIndexsToKeep)
		{
			double maxDistance = 0.0;
			int indexFarthest = 0;

			for (int index = firstPoint; index < lastPoint; index++)
			{
				double distance = PerpendicularDistance(points[firstPoint], points[lastPoint], points[index]);
				if (distance > maxDistance)
				{
					maxDistance = distance;
					indexFarthest = index;
				}
			}

			// indexFarthest stays 0 when no point lies off the line, which ends the recursion for
			// this span.
			if (maxDistance > tolerance && indexFarthest != 0)
			{
				//Add the largest point that exceeds the tolerance
				pointIndexsToKeep.Add(indexFarthest);

				// Once every index is kept, nothing more can be removed, so the remaining
				// recursion is skipped.
				if (pointIndexsToKeep.Count == points.Count)
				{
					return;
				}

				DouglasPeuckerReduction(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
				DouglasPeuckerReduction(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
			}
		}

		/// <summary>
		/// The distance of a point from a line made from point1 and point2.
		/// </summary>
		/// <param name="aPoint1">Line Point 1</param>
		/// <param name="aPoint2">Line Point 2</param>
		/// <param name="aPoint">Point from which to measure distance to the line</param>
		/// <returns>The distance from the line to the given point.</returns>
		public static Double PerpendicularDistance(Point aPoint1, Point aPoint2, Point aPoint)
		{
			//Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3,...)|   *Area of triangle
			//Base = v((x1-x2)²+(x1-x2)²)                                   *Base of Triangle*
			//Area = .5*Base*H                                              *Solve for height
			//Height = Area/.5/Base

			double distance = Math.Abs((.5 * (aPoint1.X * aPoint2.Y + aPoint2.X * aPoint.Y + aPoint.X * aPoint1.Y - aPoint2.X * aPoint1.Y - aPoint.X * aPoint2.Y - aPoint1.X * aPoint.Y)));
			double Bx = aPoint1.X - aPoint2.X;
			double By = aPoint1.Y - aPoint2.Y;
			double Base = Math.Sqrt(Bx * Bx + By * By);

			// The shoelace value is the triangle area, and twice the area divided by the base is
			// the height. Example: (0,0), (4,0), (1,3) give area 6, base 4, distance 3.
			return (distance / Base) * 2.0;
		}

		public static double GetPathReductionTolerance()
		{
			// Zero means not loaded yet. A configured value of 0 is therefore re-read on every
			// call and keeps path reduction switched off in CreatePath.
			if (sPathReductionTolerance <= 0.0)
			{
				sPathReductionTolerance = CommandLineParams.GetSwitchValueDouble("cfg.pathreductiontolerance", 0.75);
				if (sPathReductionTolerance < 0)
				{
					sPathReductionTolerance = 0.75;
				}
			}

			return sPathReductionTolerance;
		}

		private static double sPathReductionTolerance = 0;
		#endregion

		#region Shape Shifting
		/// <summary>
		/// Moves a shape to the right place. In legacy projects, shape vertices had always to stay relative to its position, what is
		/// no longer the case. Use this tool function to move a shape to the right place. Call it every time you modified
		/// vertices of any shape to maintain datum integrity!
		/// </summary>
		/// <param name="aShape">The shape to move</param>
		/// <returns>True on success, else false</returns>
		public static bool FixupVerticesAndPosition(ICShape aShape)
		{
			// Only polygons, paths and circles are normalised. Any other shape type leaves the
			// vertices and position untouched and reports false.
			if (!aShape.ShapeType.IsAnyOf(ShapeType.Polygon, ShapeType.Path, ShapeType.Circle))
			{
				return false;
			}

			// find transformation point
			double lStartX, lStartY;
			Rect lBB = new Rect();
			IDiagramItem lDiagramItem = aShape as IDiagramItem;

			if (aShape.ShapeType != ShapeType.Circle)
			{
				// polygon or path, so any vertex that is left to right top is the diff vector we need.
				lBB = CalcBoundingBox(aShape.Vertices, false);
				lStartX = lBB.Left;
				lStartY = lBB.Top;
			}
			else
			{
				// For a circle, vertex 0 is the centre. Moving it to the origin keeps the rim
				// vertex relative to it.
				lStartX = aShape.Vertices[0].X;
				lStartY = aShape.Vertices[0].Y;
			}

			Matrix lTransformation = TransformationHelper.BuildMatrix(aShape as IModelWithTransform, false);

			// this is a bit tricky:
			// the diffvector is in LOCAL object space, we need to translate it to world space to calculate the new world position.
			// therefore, we need the matrix without position, and then move the point by means of the matrix. add the result to the pivot, and we have our answer.
			Point lRelativeDiff = lTransformation.Transform(new Point(lStartX, lStartY));
			// Differences below 1e-7 count as unchanged, so rounding noise does not rewrite the
			// vertices and position on every call.
			bool lLocationChanged = Math.Abs(lRelativeDiff.X) > 1e-7 || Math.Abs(lRelativeDiff.Y) > 1e-7;

			// account position only if we changed something
			if (lLocationChanged)
			{
				foreach (var worldPoint in aShape.Vertices)
				{
					worldPoint.X -= lStartX;
					worldPoint.Y -= lStartY;
				}

				lDiagramItem.Position = new Point(lDiagramItem.Position.X + lRelativeDiff.X, lDiagramItem.Position.Y + lRelativeDiff.Y);
			}

			if (aShape is IModelWithTransform)
			{
				if (aShape.ShapeType == ShapeType.Circle)
				{
					// for circle, the transformation must also be moved, if we've changed anything
					Matrix lTransMatrix = TransformationHelper.BuildMatrix(aShape as IModelWithTransform, false);
					var v = lTransMatrix.Transform(new Point(lRelativeDiff.X, lRelativeDiff.Y));

					lStartX = v.X;
					lStartY = v.Y;

					// we need to correct the transformation, since we translated everything without translating the transform also.
					((IModelWithTransform)aShape).TransformPivotX -= lStartX;
					((IModelWithTransform)aShape).TransformPivotY -= lStartY;
				}
				else
				{
					// for non-circles, the transform pivot is the center of the shape
					Matrix lTransMatrix = TransformationHelper.BuildMatrix(aShape as IModelWithTransform, false);
					var v = lTransMatrix.Transform(new Point(lBB.Width * 0.5, lBB.Height * 0.5));

					((IModelWithTransform)aShape).TransformPivotX = v.X;
					((IModelWithTransform)aShape).TransformPivotY = v.Y;
				}
			}

			// lastly calculate an auto pivot, so our shape's diplayname will be in the correct place
			if (aShape.AutoPivot)
			{
				var lPivot = CalculateDisplayNamePivot(aShape);
				aShape.PivotX = lPivot.X;
				aShape.PivotY = lPivot.Y;
			}
			else
			{
				// A manual pivot is moved back by the same world offset the position gained, so
				// the label stays where it was on screen.
				aShape.PivotX -= lRelativeDiff.X;
				aShape.PivotY -= lRelativeDiff.Y;
			}

			return lLocationChanged;
		}
		#endregion
	}
}
