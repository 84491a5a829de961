/*
 * Turns a recorded replay action into display text for WPF text elements. BuildRuns is the entry
 * point. It matches the action's runtime type, and for eight action types it yields several Run
 * objects, each with its own weight and colour. Every other type falls through to DescribeValue,
 * which returns one plain string wrapped in a single Run. Labels for keys and codes are looked up
 * in the MarkerSet carried by ReplayData, and fixed wording comes from localized resource strings,
 * so the methods here only choose and join pieces. The run-producing methods are iterators, so
 * their runs are built only when the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Replayer.Actions;
using Replayer.Model;
using Replayer.Rendering;
using Replayer.Resources;
using Localization = Replayer.Resources.Localization;

namespace MapOverlay
{
    /// <summary>
    /// Stateless helpers, so every call depends only on its arguments and the markers passed in.
    /// </summary>
    public static class InlineFormatter
    {
        
        /// <summary>
        /// Extension on bool that picks between two strings; whenFalse defaults to empty, so
        /// true.Pick("x") gives "x" and false.Pick("x") gives "".
        /// </summary>
        private static string Pick(this bool condition, string whenTrue, string whenFalse = "")
        {
            return !condition ? whenFalse : whenTrue;
        }
        private static string GetRuleName(short code, MarkerSet markers)
        {
            // Takes the first rule whose Code matches; when none matches, FirstOrDefault yields
            // null and the localized unknown name is used instead.
            return ImmutableArrayExtensions.FirstOrDefault<RuleEntry>(markers.Rules, (RuleEntry x) => x.Code == code)?.Name ?? Localization.UnknownName();
        }
        private static string Describe(this ValueListAction action, MarkerSet markers)
        {
            // Builds one line per entry from the entry owner's label, its value and a description
            // of its kind; an empty entry list yields an empty string.
            var sb = new StringBuilder();
            foreach (var it in action.Entries)
            {
                var s = VisualHelpers.GetLabelByKey(it.Owner.Key, markers) + Localization.ValueSeparator() + it.Value + Localization.DetailSeparator() + VisualHelpers.Describe(it.Kind);
                // The last entry is appended without a line break, so the text has no trailing
                // newline; with three entries there are exactly two line breaks.
                if (it == Enumerable.Last(action.Entries))
                {
                    sb.Append(s);
                }
                else
                {
                    sb.AppendLine(s);
                }
            }
            return sb.ToString();
        }
        private static string Describe(this PointVarStep step, MarkerSet markers)
        {
            // The label comes from the step's target, and the number text defaults to the signed
            // Delta in the general point format.
            var text = VisualHelpers.GetLabelByKey(step.TargetId, markers);
            var abs = Math.Abs(step.Delta);
            var num = string.Format(Localization.PointFormat(), step.Delta);
            // The listed action ids each swap in their own format and pass the absolute Delta; for
            // example a Delta of -5 with id 102 formats 5 through PointFormat102, while an
            // unlisted id formats -5 through PointFormat.
            switch (step.ActionId)
            {
                case 102:
                    num = string.Format(Localization.PointFormat102(), abs);
                    break;
                case 101:
                    num = string.Format(Localization.PointFormat101(), abs);
                    break;
                case 120:
                    num = string.Format(Localization.PointFormat120(), abs);
                    break;
                case 129:
                    num = string.Format(Localization.PointFormat129(), abs);
                    break;
                case 127:
                    num = string.Format(Localization.PointFormat127(), abs);
                    break;
                case 78:
                    num = string.Format(Localization.PointFormat78(), abs);
                    break;
            }
            return text + Localization.PointSeparator() + num;
        }
        private static string Describe(this EntryListAction action, MarkerSet markers)
        {
            var sb = new StringBuilder();
            // The header always ends with a line break, so an empty entry list still returns the
            // header followed by a newline.
            sb.AppendLine(Localization.EntryListHeader());
            foreach (var it in action.Entries)
            {
                var line = Localization.ListItemPrefix() + VisualHelpers.GetLabelByKey(it.Key, markers) + Localization.NameSeparator() + VisualHelpers.Describe((int)it.Kind);
                // As in the value-list text, the last item gets no trailing newline.
                if (it == Enumerable.Last(action.Entries))
                {
                    sb.Append(line);
                }
                else
                {
                    sb.AppendLine(line);
                }
            }
            return sb.ToString();
        }

        public static IEnumerable<Run> BuildRuns(ReplayData data)
        {
            // Cases are tested top to bottom, and the first pattern matching the runtime type
            // decides which formatter runs. Only these types get styled, multi-run output.
            switch (data.Action)
            {
                case AmountGroupAction amountGroup:
                    return CreateRuns(amountGroup, data);
                case ValueAction value:
                    return CreateRuns(value, data);
                case BoostStep boost:
                    return CreateRuns(boost, data);
                case SummaryAction summary:
                    return CreateRuns(summary);
                case StateAction state:
                    return CreateRuns(state, data);
                case CheckAction check:
                    return CreateRuns(check, data);
                case TransferAction transfer:
                    return CreateRuns(transfer, data);
                case LinkAction link:
                    return CreateRuns(link, data);
                default:
                    // Unstyled types become one Run holding the plain description, so callers
                    // always receive a sequence of runs.
                    return new[] { new Run(DescribeValue(data)) };
            }
        }

        public static string DescribeValue(ReplayData data)
        {
            // Each case joins the relevant marker labels with a localized separator or passes them
            // into a localized composite format; the label fills the first placeholder of the
            // formats that take one.
            switch (data.Action)
            {
                case PairAction pair:
                    return VisualHelpers.GetLabelByKey(pair.FirstKey, data.Markers) + Localization.PairSeparator() + VisualHelpers.GetLabelByKey(pair.SecondKey, data.Markers);
                case KindAction kind:
                    return VisualHelpers.GetLabelByKey(kind.Key, data.Markers) + Localization.KindSeparator() + VisualHelpers.Describe(kind.Kind);
                case NoteAction note:
                    return VisualHelpers.GetLabelByKey(note.Key, data.Markers) + Localization.NoteSeparator() + note.Text;
                case CountAction count:
                    return string.Format(Localization.CountFormat(), VisualHelpers.GetLabelByKey(count.Key, data.Markers), count.Count);
                case AmountAction amount:
                    return string.Format(Localization.AmountFormat(), VisualHelpers.GetLabelByKey(amount.Key, data.Markers), amount.Amount);
                case NumberAction number:
                    return string.Format(Localization.NumberFormat(), number.Value);
                case TargetAction target:
                    return Localization.TargetPrefix() + VisualHelpers.GetLabelByKey(target.Key, data.Markers);
                case FlagAction flag:
                    return Describe(flag, data);
                case PathAction path:
                    // Only the last step of the path is described, and Enumerable.Last throws on
                    // an empty sequence, so Steps must hold at least one step.
                    return VisualHelpers.GetLabelByKey(path.Key, data.Markers) + Localization.PathSeparator() + VisualHelpers.Describe((int)Enumerable.Last(path.Steps));
                case PrimaryEntryAction primary:
                    return VisualHelpers.GetLabelByKey(primary.Key, data.Markers) + Localization.PrimaryEntrySeparator() + VisualHelpers.Describe((int)primary.Kind);
                case RatioAction ratio:
                    return string.Format(Localization.RatioFormat(), VisualHelpers.GetLabelByKey(ratio.Key, data.Markers), ratio.Ratio);
                case SecondaryEntryAction secondary:
                    return VisualHelpers.GetLabelByKey(secondary.Key, data.Markers) + Localization.SecondaryEntrySeparator() + VisualHelpers.Describe((int)secondary.Kind);
                case LevelAction level:
                    return string.Format(Localization.LevelFormat(), level.Level);
                case CellAction cell:
                    return Localization.CellPrefix() + VisualHelpers.GetLabelByKey(cell.Entry.Key, data.Markers) + Localization.DetailSeparator() + VisualHelpers.Describe((int)cell.Entry.Kind);
                case ToggleAction toggle:
                    return VisualHelpers.GetLabelByKey(toggle.Key, data.Markers) + Localization.ToggleSeparator() + Pick(toggle.Enabled, Localization.ToggleOn(), Localization.ToggleOff());
                case RuleAction rule:
                    return GetRuleName(rule.Code, data.Markers) + Localization.WordSeparator() + Pick(rule.Enabled, Localization.RuleOn(), Localization.RuleOff());
                case ValueListAction valueList:
                    return Describe(valueList, data.Markers);
                case EndAction end:
                    return VisualHelpers.GetLabelByKey(end.Key, data.Markers) + Localization.EndSuffix();
                case SwapAction swap:
                    // Reads the first two codes, so Codes needs at least two elements. Labels here
                    // are looked up by code rather than by key.
                    return VisualHelpers.GetLabelByCode(swap.Codes[0], data.Markers) + Localization.ArrowSeparator() + VisualHelpers.GetLabelByCode(swap.Codes[1], data.Markers);
                case EntryListAction entryList:
                    return Describe(entryList, data.Markers);
                case TripleAction triple:
                    return string.Format(Localization.TripleFormat(), VisualHelpers.GetLabelByKey(triple.Key, data.Markers), triple.First, triple.Second);
                case PairEntryAction pairEntry:
                    return VisualHelpers.GetLabelByKey(pairEntry.From.Key, data.Markers) + Localization.ArrowSeparator() + VisualHelpers.GetLabelByKey(pairEntry.To.Key, data.Markers);
                case TertiaryEntryAction tertiary:
                    return VisualHelpers.GetLabelByKey(tertiary.Key, data.Markers) + Localization.TertiaryEntrySeparator() + VisualHelpers.Describe((int)tertiary.Kind);
                case PointVarStep pointVar:
                    return Describe(pointVar, data.Markers);
                case MarkStep mark:
                    return string.Concat(new[] { VisualHelpers.GetLabelByKey(mark.Key, data.Markers), Localization.MarkSeparator(), mark.Text, Localization.DetailSeparator(), VisualHelpers.Describe((int)mark.Kind) });
                case MultiTargetAction multi:
                    // Each target key is turned into its label; with no target keys, the result is
                    // the main label followed only by the separator.
                    var labels = multi.TargetKeys.Select((double key) => VisualHelpers.GetLabelByKey(key, data.Markers));
                    return VisualHelpers.GetLabelByKey(multi.Key, data.Markers) + Localization.MultiTargetSeparator() + string.Join(Localization.ListSeparator(), labels);
                case LeaveAction leave:
                    return VisualHelpers.GetLabelByKey(leave.Key, data.Markers) + Localization.LeaveSuffix();
                default:
                    // An unrecognised action still shows something: the name of its runtime type.
                    return data.Action.GetType().Name;
            }
        }
        private static string Describe(FlagAction action, ReplayData data)
        {
            // The flagged entity can be missing, and the text handles that case rather than
            // failing.
            var entity = VisualHelpers.FindMarkerByKey(action.TargetKey, data.Markers);
            // The text reads inactive only when the entity was found, reports itself inactive, and
            // the action is not forced. A missing entity makes the comparison null == false, which
            // is false, so the active text is used.
            var state = (entity?.IsActive() == false && !action.Forced) ? Localization.FlagInactive() : Localization.FlagActive();
            // A missing entity is named with the localized unknown name.
            return (entity?.GetName() ?? Localization.UnknownName()) + Localization.WordSeparator() + state + Localization.WordSeparator() + action.Label + Localization.WordSeparator() + Pick(action.Enabled, Localization.FlagOn(), Localization.FlagOff());
        }
        private static IEnumerable<Run> CreateRuns(BoostStep step, ReplayData data)
        {
            yield return new Run(VisualHelpers.GetLabelByKey(step.Key, data.Markers) + Localization.NameSeparator());
            // The middle run carries the sign word and the amount at medium weight so it stands
            // out between the plain label and the trailing text.
            yield return new Run(string.Format(Localization.BoostFormat(), Pick(step.IsPositive, Localization.BoostPositive(), Localization.BoostNegative()), step.Amount))
            {
                FontWeight = FontWeights.Medium
            };
            yield return new Run(step.Text);
        }
        private static IEnumerable<Run> CreateRuns(ValueAction action, ReplayData data)
        {
            yield return new Run(VisualHelpers.GetLabelByKey(action.Key, data.Markers) + Localization.NameSeparator());
            // Only the value is shown in red at medium weight; the label and suffix runs stay
            // unstyled.
            yield return new Run(string.Format(Localization.ValueFormat(), action.Value))
            {
                Foreground = new SolidColorBrush(Colors.Red),
                FontWeight = FontWeights.Medium
            };
            yield return new Run(Localization.ValueSuffix());
        }
        private static IEnumerable<Run> CreateRuns(StateAction action, ReplayData data)
        {
            if (action.IsActive)
            {
                yield return new Run(Localization.StateActive());
            }
            else
            {
                yield return new Run(Localization.StateInactive());
            }
            yield return new Run($"{Localization.WordSeparator()}{action.Title}")
            {
                FontWeight = FontWeights.Medium
            };
            // A SourceKey of exactly 0.0 means no source run is emitted.
            if (action.SourceKey != 0.0)
            {
                yield return new Run($"{Localization.StateKeyPrefix()}{VisualHelpers.GetLabelByKey(action.SourceKey, data.Markers)}{Localization.GroupSuffix()}");
            }
            if (!action.IsActive)
            {
                // Inactive states add a detail run. The format receives a newline as its first
                // argument, so the previous and current values start on a new line.
                yield return new Run(string.Format(Localization.StateDetailFormat(), Environment.NewLine, action.Previous, action.Current));
            }
        }
        private static IEnumerable<Run> CreateRuns(CheckAction action, ReplayData data)
        {
            yield return new Run(action.Title)
            {
                FontWeight = FontWeights.Medium
            };
            // The outcome word is green at medium weight when the check passed and red when it
            // failed; the title and suffix runs surround it.
            if (action.Passed)
            {
                yield return new Run(Localization.CheckPassed())
                {
                    Foreground = new SolidColorBrush(Colors.Green),
                    FontWeight = FontWeights.Medium
                };
            }
            else
            {
                yield return new Run(Localization.CheckFailed())
                {
                    Foreground = new SolidColorBrush(Colors.Red),
                    FontWeight = FontWeights.Medium
                };
            }
            yield return new Run(Localization.CheckSuffix());
        }
        private static IEnumerable<Run> CreateRuns(LinkAction action, ReplayData data)
        {
            yield return new Run(VisualHelpers.GetLabelByKey(action.Key, data.Markers))
            {
                FontWeight = FontWeights.Medium
            };
            yield return new Run(Localization.LinkSeparator());
            yield return new Run(action.Text)
            {
                FontWeight = FontWeights.Medium
            };
            // The suffix run is added only for extended links.
            if (action.Extended)
            {
                yield return new Run(Localization.LinkSuffix());
            }
        }
        private static IEnumerable<Run> CreateRuns(TransferAction action, ReplayData data)
        {
            // Alternating plain and medium-weight runs put emphasis on the transferred text and on
            // the target label.
            yield return new Run(Localization.TransferPrefix());
            yield return new Run(action.Text)
            {
                FontWeight = FontWeights.Medium
            };
            yield return new Run(Localization.TransferSeparator());
            yield return new Run(VisualHelpers.GetLabelByKey(action.Key, data.Markers))
            {
                FontWeight = FontWeights.Medium
            };
        }
        private static IEnumerable<Run> CreateRuns(SummaryAction action)
        {
            yield return new Run(Localization.SummaryHeader());
            // With no items, only the header is produced.
            if (action.Items.Length == 0)
            {
                yield break;
            }
            var items = action.Items.Select((v) => v.Name);
            // Item names are joined with the list separator on a new line. The count and total
            // runs that follow each sum over all items and also start with a newline passed into
            // their formats.
            yield return new Run($"{Environment.NewLine}{Localization.SummaryItemsPrefix()}{string.Join(Localization.ListSeparator(), items)}");
            yield return new Run(string.Format(Localization.SummaryCountFormat(), Environment.NewLine, action.Items.Sum((v) => v.Count)));
            yield return new Run(string.Format(Localization.SummaryTotalFormat(), Environment.NewLine, action.Items.Sum((v) => v.Total)));
        }
        private static IEnumerable<Run> CreateRuns(AmountGroupAction action, ReplayData data)
        {
            // Collects every key that appears in the marks or the entries. Union keeps the first
            // occurrence, so mark keys come first in their own order, followed by entry keys not
            // already seen.
            var keys = action.Marks.Select((x) => x.Key).Union(action.Entries.Select((x) => x.Key)).Distinct().ToArray();
            for (int j = 0; j < keys.Length; j++)
            {
                var key = keys[j];
                // Gathers every entry for the current key and totals its amounts and bonuses; the
                // mark, if any, is the first one with the same key.
                var entries = action.Entries.Where(x => x.Key.Equals(key)).ToArray();
                var total = entries.Sum(x => x.Amount);
                var bonus = entries.Sum(x => x.Bonus);
                var mark = action.Marks.FirstOrDefault(x => x.Key.Equals(key));
                var label = VisualHelpers.GetLabelByKey(key, data.Markers);
                // The number of entries chooses the layout. A key with no entries shows only its
                // mark line, one entry uses the single-entry layout, and two or more use the
                // grouped layout.
                if (entries.Length == 0)
                {
                    if (mark != null)
                    {
                        yield return new Run(Localization.MarkPrefix() + label + Localization.MarkSuffix());
                    }
                }
                else if (entries.Length == 1)
                {
                    foreach (var run in CreateEntryRuns(label, total, entries[0], bonus, mark))
                    {
                        yield return run;
                    }
                }
                else
                {
                    foreach (var run in CreateEntryRuns(label, total, entries, mark))
                    {
                        yield return run;
                    }
                }
                // Separates keys with a newline but adds none after the last; with keys A and B,
                // only A is followed by a line break.
                if (j < keys.Length - 1)
                {
                    yield return new Run(Environment.NewLine);
                }
            }
        }
        
        private static IEnumerable<Run> CreateEntryRuns(string label, long total, AmountEntry entry, int bonus, TargetMark mark)
        {
            yield return new Run(label + Localization.NameSeparator());
            yield return new Run(string.Format(Localization.AmountTotalFormat(), total))
            {
                // The total is coloured by the code of the single entry, cast to KeyCode.
                Foreground = new SolidColorBrush(VisualHelpers.GetKeyColor((KeyCode)entry.Code)),
                FontWeight = FontWeights.Medium
            };
            // The bonus text is added only when the bonus is positive; a bonus of 0 leaves just
            // the value suffix.
            yield return new Run(Localization.ValueSuffix() + ((bonus > 0) ? string.Format(Localization.BonusFormat(), bonus) : string.Empty));
            if (mark != null)
            {
                // A matching mark adds a note after the amount.
                yield return new Run(Localization.MarkNote());
            }
        }
        private static IEnumerable<Run> CreateEntryRuns(string label, long total, AmountEntry[] entries, TargetMark mark)
        {
            yield return new Run(label + Localization.NameSeparator());
            yield return new Run(string.Format(Localization.AmountTotalFormat(), total))
            {
                // A grouped total uses a fixed dark violet instead of a per-entry colour, since
                // its entries can have different codes.
                Foreground = new SolidColorBrush(Colors.DarkViolet),
                FontWeight = FontWeights.Medium
            };
            yield return new Run(Localization.EntriesPrefix());
            AmountEntry[] array = entries;
            // Each entry's amount is emitted in its own code's colour, with its bonus text only
            // when that bonus is above zero.
            foreach (var v in array)
            {
                yield return new Run(string.Format(Localization.EntryFormat(), v.Amount, (v.Bonus > 0) ? string.Format(Localization.EntryBonusFormat(), v.Bonus) : string.Empty))
                {
                    Foreground = new SolidColorBrush(VisualHelpers.GetKeyColor((KeyCode)v.Code)),
                    FontWeight = FontWeights.Medium
                };
            }
            yield return new Run(Localization.GroupSuffix());
            if (mark != null)
            {
                // Closes the entry group, then the mark detail adds the flag text only when the
                // mark is flagged; otherwise Pick yields an empty string between the prefix and
                // suffix.
                yield return new Run(Localization.MarkDetailPrefix() + mark.IsFlagged.Pick(Localization.MarkFlag()) + Localization.GroupSuffix());
            }
        }
    }
}
