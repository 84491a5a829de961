/*
 * Defines the action types a replay step can hold and how System.Text.Json reads them. Every
 * concrete class declared here is in ReplayAction's JsonDerivedType list, with its class name as
 * the "$type" value, so reading picks the class from that string. KeyAction and KindKeyAction add
 * the fighter key and a kind that many subclasses share; the rest are plain property bags with
 * defaults for arrays, strings and entries. Renaming a listed class changes the name it reads and
 * writes, so files that hold the old name no longer load.
 */
using System.Text.Json.Serialization;
using Replayer.Model;
using Replayer.Rendering;

namespace Replayer.Actions
{
    /// <summary>
    /// What happened at one step of a replay. Each action in a file names its type in "$type".
    /// </summary>
    [JsonPolymorphic]
    [JsonDerivedType(typeof(PointVarStep), nameof(PointVarStep))]
    [JsonDerivedType(typeof(TurnStep), nameof(TurnStep))]
    [JsonDerivedType(typeof(CounterStep), nameof(CounterStep))]
    [JsonDerivedType(typeof(SummaryStep), nameof(SummaryStep))]
    [JsonDerivedType(typeof(ResultStep), nameof(ResultStep))]
    [JsonDerivedType(typeof(IdleStep), nameof(IdleStep))]
    [JsonDerivedType(typeof(DamageStep), nameof(DamageStep))]
    [JsonDerivedType(typeof(RouteStep), nameof(RouteStep))]
    [JsonDerivedType(typeof(PathStep), nameof(PathStep))]
    [JsonDerivedType(typeof(FlagAction), nameof(FlagAction))]
    [JsonDerivedType(typeof(LinkStep), nameof(LinkStep))]
    [JsonDerivedType(typeof(ArrowStep), nameof(ArrowStep))]
    [JsonDerivedType(typeof(BoostStep), nameof(BoostStep))]
    [JsonDerivedType(typeof(MarkStep), nameof(MarkStep))]
    [JsonDerivedType(typeof(PairAction), nameof(PairAction))]
    [JsonDerivedType(typeof(KindAction), nameof(KindAction))]
    [JsonDerivedType(typeof(NoteAction), nameof(NoteAction))]
    [JsonDerivedType(typeof(CountAction), nameof(CountAction))]
    [JsonDerivedType(typeof(AmountAction), nameof(AmountAction))]
    [JsonDerivedType(typeof(NumberAction), nameof(NumberAction))]
    [JsonDerivedType(typeof(TargetAction), nameof(TargetAction))]
    [JsonDerivedType(typeof(PathAction), nameof(PathAction))]
    [JsonDerivedType(typeof(PrimaryEntryAction), nameof(PrimaryEntryAction))]
    [JsonDerivedType(typeof(RatioAction), nameof(RatioAction))]
    [JsonDerivedType(typeof(SecondaryEntryAction), nameof(SecondaryEntryAction))]
    [JsonDerivedType(typeof(LevelAction), nameof(LevelAction))]
    [JsonDerivedType(typeof(CellAction), nameof(CellAction))]
    [JsonDerivedType(typeof(ToggleAction), nameof(ToggleAction))]
    [JsonDerivedType(typeof(RuleAction), nameof(RuleAction))]
    [JsonDerivedType(typeof(ValueListAction), nameof(ValueListAction))]
    [JsonDerivedType(typeof(EndAction), nameof(EndAction))]
    [JsonDerivedType(typeof(SwapAction), nameof(SwapAction))]
    [JsonDerivedType(typeof(EntryListAction), nameof(EntryListAction))]
    [JsonDerivedType(typeof(TripleAction), nameof(TripleAction))]
    [JsonDerivedType(typeof(PairEntryAction), nameof(PairEntryAction))]
    [JsonDerivedType(typeof(TertiaryEntryAction), nameof(TertiaryEntryAction))]
    [JsonDerivedType(typeof(MultiTargetAction), nameof(MultiTargetAction))]
    [JsonDerivedType(typeof(LeaveAction), nameof(LeaveAction))]
    [JsonDerivedType(typeof(AmountGroupAction), nameof(AmountGroupAction))]
    [JsonDerivedType(typeof(ValueAction), nameof(ValueAction))]
    [JsonDerivedType(typeof(SummaryAction), nameof(SummaryAction))]
    [JsonDerivedType(typeof(StateAction), nameof(StateAction))]
    [JsonDerivedType(typeof(CheckAction), nameof(CheckAction))]
    [JsonDerivedType(typeof(TransferAction), nameof(TransferAction))]
    [JsonDerivedType(typeof(LinkAction), nameof(LinkAction))]
    public abstract class ReplayAction
    {
    }

    /// <summary>
    /// An action done by, or to, one fighter, named by its key.
    /// </summary>
    public abstract class KeyAction : ReplayAction
    {
        /// <summary>
        /// Same type as FighterEntity.Key, which MainVM uses to tell fighters apart across steps.
        /// </summary>
        public double Key { get; set; }
    }

    /// <summary>
    /// A fighter's action of some kind (a spell, a state, an effect id).
    /// </summary>
    public abstract class KindKeyAction : KeyAction
    {
        public int Kind { get; set; }
    }

    /// <summary>
    /// Names two fighters at once, so it derives from ReplayAction directly rather than KeyAction,
    /// and a check for KeyAction does not catch it.
    /// </summary>
    public class PairAction : ReplayAction
    {
        public double FirstKey { get; set; }
        public double SecondKey { get; set; }
    }

    /// <summary>
    /// Adds nothing to KindKeyAction: like PrimaryEntryAction, SecondaryEntryAction and
    /// TertiaryEntryAction, only its "$type" name sets it apart, so these four carry the same data.
    /// </summary>
    public class KindAction : KindKeyAction
    {
    }

    public class PrimaryEntryAction : KindKeyAction
    {
    }

    public class SecondaryEntryAction : KindKeyAction
    {
    }

    public class TertiaryEntryAction : KindKeyAction
    {
    }

    public class NoteAction : KeyAction
    {
        public string Text { get; set; } = string.Empty;
    }

    public class CountAction : KeyAction
    {
        public int Count { get; set; }
    }

    public class AmountAction : KeyAction
    {
        public int Amount { get; set; }
    }

    /// <summary>
    /// Has no fighter key; Value is the only data it carries.
    /// </summary>
    public class NumberAction : ReplayAction
    {
        public int Value { get; set; }
    }

    public class TargetAction : KeyAction
    {
    }

    public class PathAction : KeyAction
    {
        /// <summary>
        /// The initializer leaves an empty array when the JSON omits the property, so Length and
        /// foreach work without a null check; an explicit null in the file still sets null.
        /// </summary>
        public int[] Steps { get; set; } = [];
    }

    public class RatioAction : KeyAction
    {
        public double Ratio { get; set; }
    }

    public class LevelAction : ReplayAction
    {
        public int Level { get; set; }
    }

    public class CellAction : ReplayAction
    {
        /// <summary>
        /// Starts as a KeyEntry with Key and Kind zero when the JSON omits it, so a missing entry
        /// reads as key 0 rather than null.
        /// </summary>
        public KeyEntry Entry { get; set; } = new();
    }

    public class ToggleAction : KeyAction
    {
        public bool Enabled { get; set; }
    }

    public class RuleAction : ReplayAction
    {
        public short Code { get; set; }
        public bool Enabled { get; set; }
    }

    public class ValueListAction : ReplayAction
    {
        public ValueEntry[] Entries { get; set; } = [];
    }

    public class EndAction : KeyAction
    {
    }

    public class SwapAction : ReplayAction
    {
        public short[] Codes { get; set; } = [];
    }

    public class EntryListAction : ReplayAction
    {
        public KeyEntry[] Entries { get; set; } = [];
    }

    /// <summary>
    /// Carries Key from KeyAction plus First and Second, three values in all.
    /// </summary>
    public class TripleAction : KeyAction
    {
        public int First { get; set; }
        public int Second { get; set; }
    }

    public class PairEntryAction : ReplayAction
    {
        /// <summary>
        /// Two KeyEntry values, each a key with a kind; both start as zeroed entries when absent.
        /// </summary>
        public KeyEntry From { get; set; } = new();
        public KeyEntry To { get; set; } = new();
    }

    /// <summary>
    /// Holds Key from KeyAction beside TargetKeys, so the action names one fighter and any number
    /// of others.
    /// </summary>
    public class MultiTargetAction : KeyAction
    {
        public double[] TargetKeys { get; set; } = [];
    }

    public class LeaveAction : KeyAction
    {
    }

    /// <summary>
    /// Marks and Entries are read as two independent arrays; nothing here ties their lengths or
    /// orders together, and each AmountEntry names its own fighter by Key.
    /// </summary>
    public class AmountGroupAction : ReplayAction
    {
        public TargetMark[] Marks { get; set; } = [];
        public AmountEntry[] Entries { get; set; } = [];
    }

    public class ValueAction : KeyAction
    {
        public int Value { get; set; }
    }

    public class SummaryAction : ReplayAction
    {
        public SummaryItem[] Items { get; set; } = [];
    }

    /// <summary>
    /// Not a KeyAction: its fighter key, if any, is SourceKey, held outside the KeyAction
    /// hierarchy.
    /// </summary>
    public class StateAction : ReplayAction
    {
        public bool IsActive { get; set; }
        public string Title { get; set; } = string.Empty;
        public double SourceKey { get; set; }
        public int Previous { get; set; }
        public int Current { get; set; }
    }

    public class CheckAction : ReplayAction
    {
        public string Title { get; set; } = string.Empty;
        public bool Passed { get; set; }
    }

    public class TransferAction : KeyAction
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// Like TransferAction and NoteAction, it pairs the fighter Key with free text; Extended is the
    /// only flag among the three.
    /// </summary>
    public class LinkAction : KeyAction
    {
        public string Text { get; set; } = string.Empty;
        public bool Extended { get; set; }
    }
}
