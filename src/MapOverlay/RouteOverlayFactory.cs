/*
 * Turns the single replay step in board.Action into WPF overlay elements for a map canvas. A type
 * switch picks the drawing for each step: text banners for turn, counter, summary, result and idle
 * steps, number labels above targets, grouped hit labels and death labels for routes, a polyline
 * for paths, markers with a connector and label for flags, and highlight lines or arrows for
 * links. Fighter keys are turned into cells or points through VisualHelpers against board.Markers,
 * where a cell of -1 means the key was not found. The elements come from an iterator, so nothing
 * is built until the caller enumerates, and each enumeration builds new elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Replayer.Rendering;
using Localization = Replayer.Resources.Localization;


namespace MapOverlay {
    public class RouteOverlayFactory {
        /// <summary>
        /// Shared by the link and arrow cases so both draw in the same color.
        /// </summary>
        private static System.Windows.Media.Color GetHighlightColor() {
            return System.Windows.Media.Color.FromRgb(255, 21, 204);
        }

        /// <summary>
        /// Cases are tested top to bottom and the first matching type wins. A null action or a step
        /// type matching no case yields an empty sequence.
        /// </summary>
        public static IEnumerable<FrameworkElement> CreateRouteElements(ReplayData board) {
            switch (board.Action) {
                case PointVarStep pointVar: {
                    // The target is a fighter key, not a cell. CreateTargetLabel resolves it
                    // against board.Markers.
                    double targetId = pointVar.TargetId;
                    string text = pointVar.Delta.ToString();
                    // Action ids outside the two listed groups in GetActionColor fall to its
                    // default color.
                    System.Windows.Media.Color color = RouteOverlayFactory.GetActionColor(pointVar.ActionId);
                    yield return RouteOverlayFactory.CreateTargetLabel(targetId, board, text, color);
                    break;
                }
                case TurnStep turn:
                    yield return RouteOverlayFactory.CreateBanner(string.Format(Localization.TurnText(), turn.Turn));
                    break;
                case CounterStep counter:
                    yield return RouteOverlayFactory.CreateBanner(string.Format(Localization.CounterText(), counter.Count));
                    break;
                // Summary and result steps get the same banner, with text built by InlineFormatter
                // from the whole board.
                case SummaryStep _:
                    yield return RouteOverlayFactory.CreateBanner(InlineFormatter.DescribeValue(board));
                    break;
                case ResultStep _:
                    yield return RouteOverlayFactory.CreateBanner(InlineFormatter.DescribeValue(board));
                    break;
                case IdleStep _:
                    yield return RouteOverlayFactory.CreateBanner(Localization.IdleText());
                    break;
                case DamageStep damage:
                    yield return RouteOverlayFactory.CreateTargetLabel(damage.TargetId, board, damage.Amount.ToString(), System.Windows.Media.Colors.Red);
                    break;
                case RouteStep route: {
                    // All hit labels are yielded before any death label.
                    IEnumerable<FrameworkElement> hitLabels = RouteOverlayFactory.CreateHitLabels(route, board);
                    foreach (FrameworkElement element in hitLabels) {
                        yield return element;
                    }

                    DeathEntry[] deaths = route.Deaths;
                    for (int index = 0; index < deaths.Length; index++) {
                        // The key is resolved to a cell on the current board state. As in the flag
                        // case, -1 means the fighter is no longer on the board, and no label is drawn.
                        int cell = VisualHelpers.GetCodeByKey(deaths[index].TargetId, board.Markers);
                        if (cell != -1) {
                            yield return VisualHelpers.CreateLabel((short) cell, Localization.DeathText(), System.Windows.Media.Colors.Red, true, 35);
                        }
                    }
                    break;
                }
                case PathStep path: {
                    // The path is drawn as one polyline through the centers of path.Cells, in
                    // their given order.
                    System.Windows.Media.Color pathColor = System.Windows.Media.Color.FromRgb(0, 102, 0);
                    yield return RouteOverlayFactory.CreatePath(path.Cells, pathColor);
                    break;
                }
                case FlagAction flag: {
                    System.Windows.Media.Color flagColor = System.Windows.Media.Color.FromRgb(102, 255, 255);
                    // The source is a fighter key that needs resolving. The target is already a
                    // cell, and -1 there also means there is none.
                    int sourceCell = VisualHelpers.GetCodeByKey(flag.SourceId, board.Markers);
                    if (sourceCell != -1) {
                        yield return VisualHelpers.CreateClippedEllipse((short) sourceCell, flagColor, 1);
                    }
                    if (flag.TargetCell != -1) {
                        yield return VisualHelpers.CreatePolygon(flag.TargetCell, flagColor, 1, System.Windows.Media.Colors.Transparent, 0);
                    }
                    // The connector and its label need both ends. The line is left out when the
                    // cells are neighbours, but the label is still yielded; for example, source
                    // (3,4) and target (3,5) give no line.
                    if (sourceCell != -1 && flag.TargetCell != -1) {
                        if (RouteOverlayFactory.AreAdjacent((short) sourceCell, flag.TargetCell) == false) {
                            yield return RouteOverlayFactory.CreateLine((short) sourceCell, flag.TargetCell, flagColor, 5);
                        }
                        // The midpoint comes from GetCellPoint, while the connector above runs
                        // between GetCellCenter points.
                        yield return RouteOverlayFactory.CreateMidpointLabel((short) sourceCell, flag.TargetCell, flag.Label, System.Windows.Media.Colors.WhiteSmoke);
                    }
                    break;
                }
                case LinkStep link:
                    // The link step is cast to CellStep to read its end cell. The line is drawn at
                    // thickness 10.
                    yield return RouteOverlayFactory.CreateLine(link.FromCell, ((CellStep) link).Cell, RouteOverlayFactory.GetHighlightColor(), 10);
                    break;
                case ArrowStep arrow:
                    yield return RouteOverlayFactory.CreateArrow(arrow.From.Cell, arrow.To.Cell, RouteOverlayFactory.GetHighlightColor(), 10);
                    break;
            }
        }

        /// <summary>
        /// True when d and e are the same cell, or when their grid coordinates differ by exactly
        /// one on one axis only. For example, (3,4) and (3,3) match the second test, while the
        /// diagonal pair (4,5) and (3,4) returns false.
        /// </summary>
        private static bool AreAdjacent(short d, short e) {
            if (d == e) {
                return true;
            } else {
                // d and e must be valid indexes into the table from GetCoordinates().
                CellCoordinate f = CellGeometry.GetCoordinates()[d];
                CellCoordinate g = CellGeometry.GetCoordinates()[e];
                if (f.GetX() == g.GetX() && f.GetY() == g.GetY() + 1) {
                    return true;
                }

                if (f.GetX() == g.GetX() && f.GetY() == g.GetY() - 1) {
                    return true;
                }

                if (f.GetX() == g.GetX() + 1 && f.GetY() == g.GetY()) {
                    return true;
                }

                if (f.GetX() == g.GetX() - 1 && f.GetY() == g.GetY()) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Action ids 101, 102 and 120 share one color, and 78, 127 and 129 share another. Every
        /// other id gets the default.
        /// </summary>
        private static System.Windows.Media.Color GetActionColor(ushort d) {
            switch (d) {
                case 101:
                case 102:
                case 120:
                    return System.Windows.Media.Color.FromRgb(0, 102, 255);
                case 78:
                case 127:
                case 129:
                    return System.Windows.Media.Color.FromRgb(0, 153, 0);
                default:
                    return System.Windows.Media.Color.FromRgb(250, 250, 250);
            }
        }

        /// <summary>
        /// Places the banner at a fixed left 50 and top 25 on the parent Canvas, whatever the board
        /// layout. It uses the same shadow as the other overlays.
        /// </summary>
        private static TextBlock CreateBanner(string d) {
            TextBlock banner = new TextBlock() { Text = d, FontSize = 45, FontWeight = System.Windows.FontWeights.Bold, Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(250, 250, 250)) };
            banner.Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 5, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.7 };
            System.Windows.Controls.Canvas.SetLeft(banner, 50);
            System.Windows.Controls.Canvas.SetTop(banner, 25);
            return banner;
        }

        /// <summary>
        /// Draws a straight segment between the centers of cells d and e, with stroke thickness g.
        /// </summary>
        private static WallLine CreateLine(short d, short e, System.Windows.Media.Color f, int g) {
            System.Windows.Point start = VisualHelpers.GetCellCenter(d);
            System.Windows.Point end = VisualHelpers.GetCellCenter(e);
            WallLine line = new WallLine();
            line.SetPoints(new System.Windows.Media.PointCollection(new System.Windows.Point[] { start, end }));
            line.StrokeThickness = g;
            line.Stroke = new SolidColorBrush(f);
            line.Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 5, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.7 };
            return line;
        }
        /// <summary>
        /// Same as CreateLine except for the SetEnds(BitFlags.Flag2) call.
        /// </summary>
        private static WallLine CreateArrow(short d, short e, System.Windows.Media.Color f, int g) {
            System.Windows.Point start = VisualHelpers.GetCellCenter(d);
            System.Windows.Point end = VisualHelpers.GetCellCenter(e);
            WallLine line = new WallLine();
            line.SetPoints(new System.Windows.Media.PointCollection(new System.Windows.Point[] { start, end }));
            line.StrokeThickness = g;
            line.Stroke = new System.Windows.Media.SolidColorBrush(f);
            line.SetEnds(BitFlags.Flag2);
            line.Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 5, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.7 };
            return line;
        }

        /// <summary>
        /// The Select is deferred. It runs when the PointCollection enumerates it, so each cell
        /// maps to its center in the order given.
        /// </summary>
        private static WallLine CreatePath(IEnumerable<short> d, System.Windows.Media.Color e) {
            IEnumerable<System.Windows.Point> points = d.Select(cell => VisualHelpers.GetCellCenter(cell));

            WallLine path = new WallLine();
            path.SetPoints(new System.Windows.Media.PointCollection(points));
            path.Stroke = new SolidColorBrush(e);
            path.StrokeThickness = 10;
            path.Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 5, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.7 };

            return path;
        }
        /// <summary>
        /// d is a fighter key. The label's left edge sits at the resolved X and its top 50 units
        /// above the resolved Y. MinWidth 100 keeps short texts such as a single digit at a common
        /// width.
        /// </summary>
        private static TextBlock CreateTargetLabel(double d, ReplayData e, string f, System.Windows.Media.Color g) {
            System.Windows.Point position = VisualHelpers.GetCellPointByKey(d, e.Markers);
            TextBlock label = new TextBlock() { 
                Text = f, 
                Foreground = new System.Windows.Media.SolidColorBrush(g), 
                FontSize = 35, 
                FontWeight = System.Windows.FontWeights.Bold, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center, 
                TextAlignment = System.Windows.TextAlignment.Center,
                MinWidth = 100,
                Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 5, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.7 }
            };
            System.Windows.Controls.Canvas.SetLeft(label, position.X);
            System.Windows.Controls.Canvas.SetTop(label, position.Y - 50);
            return label;
        }

        private static TextBlock CreateMidpointLabel(short d, short e, string f, System.Windows.Media.Color g) {
            System.Windows.Point start = VisualHelpers.GetCellPoint(d);
            System.Windows.Point end = VisualHelpers.GetCellPoint(e);
            // Averages the two cell points. For example, (100,200) and (300,240) give (200,220),
            // which becomes the label's top-left corner.
            System.Windows.Point middle = new System.Windows.Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);

            TextBlock label = new TextBlock() {
                Text = f,
                Foreground = new System.Windows.Media.SolidColorBrush(g),
                FontSize = 25,
                FontWeight = System.Windows.FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                TextAlignment = System.Windows.TextAlignment.Center,
                MinWidth = 100,
                Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 10, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.8 }
            };

            System.Windows.Controls.Canvas.SetLeft(label, middle.X);
            System.Windows.Controls.Canvas.SetTop(label, middle.Y);
            return label;
        }

        private static IEnumerable<FrameworkElement> CreateHitLabels(RouteStep route, ReplayData board) {
            // Groups hits by coordinate, so each target gets exactly one label showing the summed
            // weights. Comparing doubles with Equals groups only exact matches.
            // A target that is no longer on the board, as a fighter the route killed may be, gets
            // no label.
            foreach (double target in route.Hits.Select(hit => hit.Coordinate).Distinct().Where(key => VisualHelpers.GetCodeByKey(key, board.Markers) != -1)) {
                // Scans route.Hits again for each distinct target, so the work grows with targets
                // times hits. For example, hits on 5.0 with weights 30 and 12 and counts 0 and 2
                // give one label reading a total of 42 with a count of 2.
                HitEntry[] hits = route.Hits.Where(hit => hit.Coordinate.Equals(target)).ToArray();

                System.Windows.Point position = VisualHelpers.GetCellPointByKey(target, board.Markers);
                System.Windows.Controls.TextBlock label = new System.Windows.Controls.TextBlock() { FontSize = 35, FontWeight = System.Windows.FontWeights.Bold, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, TextAlignment = System.Windows.TextAlignment.Center, MinWidth = 100, Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 10, Color = System.Windows.Media.Colors.Black, ShadowDepth = 0, Opacity = 0.8 } };
                System.Windows.Documents.InlineCollection modifier = label.Inlines;
                modifier.Add(new System.Windows.Documents.Run() { Text = string.Format(Localization.DamageText(), hits.Sum(hit => hit.Weight)), Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0)) });
                // The count run is added only when the summed count is positive, so a label whose
                // hits all have count 0 shows just the damage run.
                int count = hits.Sum(hit => hit.Count);
                if (count > 0) {
                    modifier.Add(new System.Windows.Documents.Run() { Text = string.Format(Localization.CountText(), count), Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 0, 153)) });
                }

                // Uses the same 50-unit upward offset as CreateTargetLabel, so hit labels and
                // single target labels line up.
                Canvas.SetLeft(label, position.X);
                Canvas.SetTop(label, position.Y - 50);

                yield return label;
            }
        }
    }
}
