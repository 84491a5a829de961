using System.Collections.Immutable;
using Ixvanex.FightService.Actions;
using Replayer.Rendering;

namespace Replayer.Model
{
    /// <summary>
    /// What stands on the map at one step: the rules (marks, portals, summoned entities) and the
    /// fighters.
    /// </summary>
    public class MarkerSet
    {
        public ImmutableArray<RuleEntry> Rules { get; set; } = [];
        public FighterEntity[] Fighters { get; set; } = [];
    }

    /// <summary>
    /// The damage elements.
    /// </summary>
    public enum KeyCode
    {
        Neutral,
        Earth,
        Fire,
        Water,
        Air
    }

    /// <summary>
    /// A fighter named by its key, and a kind.
    /// </summary>
    public class KeyEntry
    {
        public double Key { get; set; }
        public int Kind { get; set; }
    }

    public class ValueEntry
    {
        public KeyEntry Owner { get; set; } = new();
        public int Value { get; set; }
        public int Kind { get; set; }
    }

    /// <summary>
    /// An amount dealt to the fighter Key, in the element Code (a KeyCode).
    /// </summary>
    public class AmountEntry
    {
        public double Key { get; set; }
        public int Amount { get; set; }
        public int Bonus { get; set; }
        public int Code { get; set; }
    }

    public class TargetMark
    {
        public double Key { get; set; }
        public bool IsFlagged { get; set; }
    }

    public class SummaryItem
    {
        public string Name { get; set; } = string.Empty;
        public int Count { get; set; }
        public int Total { get; set; }
    }
}
