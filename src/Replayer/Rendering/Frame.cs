using System.Windows.Media;
using Ixvanex.FightService.Actions;

namespace Replayer.Rendering
{
    /// <summary>
    /// What stands on one cell at one step.
    /// </summary>
    public record Frame(short Level, ItemLayout[] Layouts, ItemDescriptor[] Descriptors);

    public record ItemDescriptor(bool IsActive, string Title, string Note, string Subtitle);

    /// <summary>
    /// A fighter placed on the map. The image is made when a view reads it.
    /// </summary>
    public class ItemLayout(FighterEntity marker)
    {
        public FighterEntity Marker { get; } = marker;
        public ImageSource Image => VisualHelpers.CreateEntityImage();
        public double PositionX => VisualHelpers.GetCellPoint(Marker.Cell).X;
        public double PositionY => VisualHelpers.GetCellPoint(Marker.Cell).Y;
    }

    /// <summary>
    /// A fighter of the replay, with its state at the selected step (null when it is absent).
    /// </summary>
    public record ImageEntry(string Title, FighterEntity? Marker)
    {
        public ImageSource Picture => VisualHelpers.CreateEntityImage();
    }
}
