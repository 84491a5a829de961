/*
 * Step kinds a replay can hold, each a ReplayAction carrying only the data of its kind and no
 * behaviour of its own. Fighters are referred to by their double key, which
 * VisualHelpers.FindMarkerByKey matches against the fighters of a step's MarkerSet, and places by
 * short cell ids.
 */
using Replayer.Actions;

namespace Replayer.Rendering
{
    public class PointVarStep : ReplayAction
    {
        public double TargetId { get; set; }
        /// <summary>
        /// A signed change. For a known ActionId the subtitle shows it without its sign, as
        /// StepTests checks.
        /// </summary>
        public int Delta { get; set; }
        public ushort ActionId { get; set; }
    }

    public class TurnStep : ReplayAction
    {
        public int Turn { get; set; }
    }

    public class CounterStep : ReplayAction
    {
        public int Count { get; set; }
    }

    public class SummaryStep : ReplayAction
    {
    }

    public class ResultStep : ReplayAction
    {
    }

    public class IdleStep : ReplayAction
    {
    }

    public class DamageStep : ReplayAction
    {
        public double TargetId { get; set; }
        public int Amount { get; set; }
    }

    public class RouteStep : ReplayAction
    {
        /// <summary>
        /// Both arrays start empty, so a step without hits or deaths can be read without a null
        /// check. Each HitEntry.Coordinate holds a fighter key, not a cell.
        /// </summary>
        public HitEntry[] Hits { get; set; } = [];
        public DeathEntry[] Deaths { get; set; } = [];
    }

    /// <summary>
    /// One hit on the fighter whose key is Coordinate.
    /// </summary>
    public class HitEntry
    {
        public double Coordinate { get; set; }
        public int Weight { get; set; }
        public int Count { get; set; }
    }

    public class DeathEntry
    {
        public double TargetId { get; set; }
    }

    public class PathStep : ReplayAction
    {
        /// <summary>
        /// The cells of the path, in order; empty by default.
        /// </summary>
        public short[] Cells { get; set; } = [];
    }

    /// <summary>
    /// A trigger: SourceId's fighter sets it off towards TargetCell (-1 when it has none), and it
    /// concerns TargetKey's fighter.
    /// </summary>
    public class FlagAction : ReplayAction
    {
        public double SourceId { get; set; }
        public double TargetKey { get; set; }
        public short TargetCell { get; set; }
        public string Label { get; set; } = string.Empty;
        public bool Forced { get; set; }
        public bool Enabled { get; set; }
        public bool IsInitial { get; set; }
    }

    /// <summary>
    /// A step that ends on a cell.
    /// </summary>
    public abstract class CellStep : ReplayAction
    {
        /// <summary>
        /// The cell the step ends on. LinkStep inherits it and adds the cell it starts from.
        /// </summary>
        public short Cell { get; set; }
    }

    public class LinkStep : CellStep
    {
        public short FromCell { get; set; }
    }

    public class ArrowStep : ReplayAction
    {
        /// <summary>
        /// Both ends are zones as CodeEntry describes them: a cell, a move count and a 0xRRGGBB
        /// colour. They start as empty entries, so a step built without them still has both.
        /// </summary>
        public CodeEntry From { get; set; } = new();
        public CodeEntry To { get; set; } = new();
    }

    public class BoostStep : KeyAction
    {
        public bool IsPositive { get; set; }
        public int Amount { get; set; }
        public string Text { get; set; } = string.Empty;
    }

    public class MarkStep : KindKeyAction
    {
        public string Text { get; set; } = string.Empty;
    }
}
