/*
 * Positions a tooltip, made of a body and an arrow, over the hovered map cell on a 1450 by 1025
 * canvas. Each CellHover value is paired with the latest CellToolTipChecked value, and a disabled
 * flag is turned into null, so both "no cell" and "tooltip off" take the hide path. The arrow is
 * placed first because the body's bottom is computed from the arrow's bottom plus its height.
 */
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvanex.FightService.Actions;
using Splat;
using Ixvanex.Replayer;
using Replayer.Rendering;

namespace Ixvanex.Replayer.Views
{
    /// <summary>
    /// Logique d'interaction pour CellToolTipView.xaml
    /// </summary>
    public partial class CellToolTipView : ReactiveUserControl<MainVM>
    {
        public CellToolTipView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(dispose =>
            {
                TooltipCanvas.Width = 1450;
                TooltipCanvas.Height = 1025;

                // WithLatestFrom emits only when the hover stream does, so unchecking the option
                // hides a visible tooltip only on the next hover, and nothing is emitted until
                // CellToolTipChecked has produced a value.
                ViewModel.CellHover.WithLatestFrom(ViewModel.CellToolTipChecked, (cell, enabled) =>
                {
                    if (!enabled)
                    {
                        return null;
                    }

                    return cell;
                }).Subscribe(cell =>
                {
                    if (cell == null)
                    {
                        ToolTipBody.Visibility = Visibility.Hidden;
                        ToolTipArrow.Visibility = Visibility.Hidden;

                        return;
                    }
                    ToolTipBody.Visibility = Visibility.Visible;
                    ToolTipArrow.Visibility = Visibility.Visible;

                    var point = CellGeometry.CellToPoint((int)cell.Code(), 100, 50);

                    Canvas.SetLeft(ToolTipArrow, (point.X - ToolTipArrow.ActualWidth / 2) + 50);

                    // Canvas.SetBottom measures up from the canvas bottom, so the arrow tip sits
                    // at point.Y measured down from 1000; for example, point.Y 400 gives a bottom
                    // of 600.
                    Canvas.SetBottom(ToolTipArrow, (1000 - point.Y));

                    double left = (point.X - ToolTipBody.ActualWidth / 2) + 50;

                    // Keeps the body from running past the left edge; for example, point.X 10 with
                    // a body width of 200 gives 10 - 100 + 50 = -40, which becomes 0.
                    if (left < 0)
                    {
                        left = 0;
                    }

                    Canvas.SetLeft(ToolTipBody, left);
                    Canvas.SetBottom(ToolTipBody, Canvas.GetBottom(ToolTipArrow) + ToolTipArrow.ActualHeight);

                    TitleTooltip.Text = "Cellule " + cell.Name;
                }).DisposeWith(dispose);
            });
        }
    }
}
