using Replayer.Rendering;

namespace Ixvanex.Replayer.ViewModels
{
    /// <summary>
    /// A cell of the placement phase; Visible marks the red team's cells.
    /// </summary>
    public class StartPosition
    {
        public short Cell { get; set; }
        public bool Visible { get; set; }

        public bool GetVisible() => Visible;

        public double GetLeft() => VisualHelpers.GetCellPoint(Cell).X;

        public double GetTop() => VisualHelpers.GetCellPoint(Cell).Y;
    }
}
