// Replacement of the maker's framework, written from this project's callers.
using System.Windows;

namespace Elravo.ModelFramework
{
    public static class CDiagramItem
    {
        /// <summary>Edit state of a display name: 0 = not yet edited (custodians derive the technical name), 1 = named (they stop).</summary>
        public enum DisplayNameEditStates
        {
            New = 0, RuntimeChange = 0, ChangedFromApp = 0,
            HasBeenEdited = 1, Done = 1, Unlocked = 1, Ready = 1, Live = 1, Finished = 1, Default = 1
        }
    }

    public static class CBackgroundColor
    {
        public const string BackgroundColorProperty = "BackgroundColor";
    }

    public static class CVisibility
    {
        public const string VisibilityProperty = "Visibility";

        public enum VisibilityModes
        {
            Visible = 0, VISIBLE = 0,
            Inherited = 1,
            Preview = 2
        }
    }

    public static class CSelectability
    {
        public const string SelectabilityProperty = "Selectability";

        public enum SelectabilityModes
        {
            Selectable = 0, SELECTABLE_VISIBLE = 0, Default = 0,
            Inherited = 1,
            AlwaysSelectable = 2
        }
    }

    public enum PreviewImageViewBoxModes
    {
        /// <summary>The container's own view box.</summary>
        Custom = 0,
        FromAssetDefinition = 1
    }

    /// <summary>Diagram data of a child kept by its owner.</summary>
    public class ChildInfo
    {
        public int Index { get; set; }
        public ulong LayerId { get; set; }
    }

    /// <summary>Where the UI created a diagram item.</summary>
    public class DiagramItemUiCreationInfo
    {
        public Point Position { get; set; }
    }

    /// <summary>Computes the view box of a preview image container; the application installs its own.</summary>
    public class PreviewImageContainerHelper
    {
        protected static PreviewImageContainerHelper sInstance;

        internal static PreviewImageContainerHelper Instance
        {
            get { return sInstance ?? (sInstance = new PreviewImageContainerHelper()); }
        }

        public virtual Rect GetViewBox(IModelWithPreviewImageViewBox aContainer)
        {
            return aContainer.PreviewImageViewBox;
        }
    }

    public static class PreviewImageContainerExtensions
    {
        public static Rect GetPreviewImageViewBox(this IModelWithPreviewImageViewBox aContainer)
        {
            return PreviewImageContainerHelper.Instance.GetViewBox(aContainer);
        }
    }
}
