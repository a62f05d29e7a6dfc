// Plain stand-in for the maker's diagram panel: the user's session settings of the diagrams, kept in memory.
namespace Elravo.Wpf.Framework.Diagram
{
    /// <summary>
    /// One shared, mutable settings object preset by the private constructor; ConnectionZIndex
    /// starts at 0.
    /// </summary>
    public class DiagramPanelSettings
    {
        private static readonly DiagramPanelSettings sInstance = new DiagramPanelSettings();

        private DiagramPanelSettings()
        {
            GridSize = 25f;
            SpacingVertical = 50f;
            SpacingHorizontal = 50f;
            ShowGrid = true;
            SnapToGrid = true;
            ShowTemplateInfo = true;
            ShowPreviewImage = true;
            EnableLodding = true;
        }

        public static DiagramPanelSettings Instance
        {
            get { return sInstance; }
        }

        public float GridSize { get; set; }
        public float SpacingVertical { get; set; }
        public float SpacingHorizontal { get; set; }
        public bool ShowGrid { get; set; }
        public bool SnapToGrid { get; set; }
        public bool ShowTemplateInfo { get; set; }
        public bool ShowPreviewImage { get; set; }
        public bool EnableLodding { get; set; }
        public int ConnectionZIndex { get; set; }
    }
}
