/*
 * Draws the map grid and turns mouse activity over it into hover and selection calls on the shared
 * MainVM. The plain MouseMove handler reports the code of the cell under the pointer as the hover.
 * Two activation-scoped streams pair a press or a left-button drag with the latest CellHover value
 * to call SelectCell. Each Cells emission rebuilds the canvas.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Replayer.Rendering;
using ReactiveUI;
using Splat;

namespace Ixvanex.Replayer.Views {
    /// <summary>
    /// Interaction logic for MapView.xaml
    /// </summary>
    public partial class MapView : ReactiveUserControl<MainVM> {
        public MapView() {

            this.InitializeComponent();
            
            ViewModel = Locator.Current.GetService<MainVM>();

            MouseLeave += MapView_MouseLeave;

            MouseMove += MapView_MouseMove;

            this.WhenActivated(
                dispose => {
                    GridCanvas.Width = 1450;
                    GridCanvas.Height = 1025;

                    // Dragging with the left button selects each cell once as the pointer enters
                    // it: DistinctUntilChanged drops repeats of the same code, and a null hover is
                    // skipped.
                    this.Events()
                        .MouseMove
                        .Where(e => e.LeftButton == MouseButtonState.Pressed)
                        .WithLatestFrom(ViewModel.CellHover, (_, cell) => cell)
                        .Where(c => c != null)
                        .Select(c => c.Code())
                        .DistinctUntilChanged()
                        .Subscribe(ClickCell)
                        .DisposeWith(dispose);


                    // A press selects the hovered cell every time, with no duplicate filter, so
                    // clicking the same cell twice calls SelectCell twice.
                    this.Events()
                        .MouseDown
                        .Where(e => e.LeftButton == MouseButtonState.Pressed)
                        .WithLatestFrom(ViewModel.CellHover, (_, cell) => cell)
                        .Where(c => c != null)
                        .Select(c => c.Code())
                        .Subscribe(ClickCell)
                        .DisposeWith(dispose);

                    ViewModel
                        .Cells
                        .ObserveOnDispatcher() // non UI thread -> UI thread
                        .Subscribe(
                            cells => {
                                // The canvas is rebuilt from scratch on each emission. Invalid
                                // cells are not hit-test visible, so they never report IsMouseOver
                                // and cannot become the hover.
                                GridCanvas.Children.Clear();
                                foreach (var cell in cells)
                                    GridCanvas.Children.Add(
                                        new Cell {
                                            DataContext = cell,
                                            IsHitTestVisible = cell.Valide
                                        }
                                    );
                            }
                        )
                        .DisposeWith(dispose);
                }
            );
        }

        private void ClickCell(short cell) {
            ViewModel.SelectCell(cell);
        }
        
        private void MapView_MouseLeave(object sender, MouseEventArgs e) {
            ViewModel.SetCellHover(null);
        }
        
        private void MapView_MouseMove(object sender, MouseEventArgs e) {
            if (GridCanvas.IsMouseOver == false) {
                ViewModel.SetCellHover(null);
            }
            else
            {
                // Scans the children in order and takes the first one under the pointer; if none
                // is under it, the hover keeps its previous value.
                for (int i = 0; i < GridCanvas.Children.Count; i++)
                {
                    FrameworkElement child = GridCanvas.Children.Cast<FrameworkElement>().ElementAt(i);
                    if (child.IsMouseOver)
                    {
                        var cell = child.DataContext as SlotInfo;
                        ViewModel.SetCellHover(cell.Code());
                        break;
                    }
                }
            }
        }
    }
}
