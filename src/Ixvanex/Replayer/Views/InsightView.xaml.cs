/*
 * Draws the insight overlay on a 1450 by 1025 canvas, rebuilding it from scratch on each Insight
 * value. Cells without an order get a translucent blue polygon, plus a range label when the range
 * is above zero. Cells with an order are grouped by cell id, so each such cell gets one ellipse
 * and one label listing all its orders.
 */
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixvanex.FightService.Actions;
using Splat;
using Ixvanex.Replayer;
using Replayer.Rendering;

namespace Ixvanex.Replayer.Views
{
    public partial class InsightView : ReactiveUserControl<MainVM>
    {
        public InsightView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(dispose =>
            {
                InsightCanvas.Width = 1450;
                InsightCanvas.Height = 1025;

                ViewModel.Insight.ObserveOnDispatcher()
                    .Subscribe(insight =>
                    {
                        InsightCanvas.Children.Clear();

                        // A null order marks a plain cell, so this set and the ordered set below
                        // never overlap.
                        var cells = insight.Where(c => c.GetOrder() == null);
                        foreach (var cell in cells)
                        {
                            var polygon = VisualHelpers.CreatePolygon((short)cell.GetCellId(), Colors.Transparent, 0.0f, Colors.CornflowerBlue, 0.7f);

                            InsightCanvas.Children.Add(polygon);
                            // Cells with a range of zero or less get the polygon but no label.
                            if (cell.GetRange() > 0)
                            {
                                var rangeText = VisualHelpers.CreateLabel((short)cell.GetCellId(), cell.GetRange().ToString(), Colors.WhiteSmoke, false, 35);
                                InsightCanvas.Children.Add(rangeText);
                            }
                        }

                        var actionsCellColor = Color.FromRgb(0x01, 0xE5, 0xDB);
                        // Grouping lets several actions on the same cell share one marker instead
                        // of stacking separate ellipses.
                        var actionsCells = insight.Where(c => c.GetOrder() != null).GroupBy(c => c.GetCellId());
                        foreach (var sequenceCell in actionsCells)
                        {
                            var actionSequenceCellId = (short)sequenceCell.Key;
                            var polygon = VisualHelpers.CreateClippedEllipse(actionSequenceCellId, actionsCellColor, 1.0f);
                            InsightCanvas.Children.Add(polygon);
                            
                            // Value does not throw here because only cells with an order were
                            // grouped, and GroupBy keeps their original sequence; for example,
                            // orders 2 and 5 on one cell give "2,5".
                            var actionOrderText = string.Join(",", sequenceCell.Select(v => v.GetOrder().Value));
                            var text = VisualHelpers.CreateLabel(actionSequenceCellId, actionOrderText, actionsCellColor, true, 20);
                            InsightCanvas.Children.Add(text);
                        }
                    }).DisposeWith(dispose);
            });
        }
    }
}
