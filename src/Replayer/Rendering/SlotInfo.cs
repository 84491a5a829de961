/*
 * One map cell as the views bind it: the id is both its name and, through the 100×50 cell
 * geometry, the top-left corner it is drawn at.
 */
namespace Replayer.Rendering
{
    /// <summary>
    /// One cell of the map.
    /// </summary>
    public class SlotInfo
    {
        public short Id { get; set; }
        public bool Valide { get; set; }
        public int Floor { get; set; }
        public bool OptionalWall { get; set; }

        public string Name => Id.ToString();
        public double Left => VisualHelpers.GetCellPoint(Id).X;
        public double Top => VisualHelpers.GetCellPoint(Id).Y;

        public short Code() => Id;
    }
}
