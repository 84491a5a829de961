namespace Replayer.Rendering
{
    public enum Category
    {
        Mark,
        Entity,
        Portal
    }

    /// <summary>
    /// A mark, portal or summoned entity standing on the map, put there by the fighter Key.
    /// </summary>
    public class RuleEntry
    {
        public short Code { get; set; }
        public string Name { get; set; } = string.Empty;
        public Category Category { get; set; }
        public bool IsActive { get; set; }
        public short Cell { get; set; }
        public int Number { get; set; }
        public CodeEntry[] Codes { get; set; } = [];
        public double Key { get; set; }
    }

    /// <summary>
    /// The zone of walkable cells within Size moves of Cell, drawn in ColorValue (0xRRGGBB).
    /// </summary>
    public class CodeEntry
    {
        public short Cell { get; set; }
        public int Size { get; set; }
        public int ColorValue { get; set; }
    }
}
