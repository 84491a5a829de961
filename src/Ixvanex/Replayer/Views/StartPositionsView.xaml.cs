/*
 * Draws each start position as a diamond on an overlay canvas sized like the map, and shows or
 * collapses the canvas as StartPosChecked changes. Each StartPoses emission replaces every
 * diamond.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ReactiveUI;
using Splat;

namespace Ixvanex.Replayer.Views {
    /// <summary>
    /// Interaction logic for StartPositionsView.xaml
    /// </summary>
    public partial class StartPositionsView : ReactiveUserControl<MainVM> {
        public StartPositionsView() {

            this.InitializeComponent();

            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(
                dispose => {
                    StartPosCanvas.Width = 1450;
                    StartPosCanvas.Height = 1025;

                    ViewModel.StartPosChecked
                        .ObserveOnDispatcher()
                        .Subscribe(isChecked => {
                            // Collapsed removes the canvas from layout as well as hiding it.
                            StartPosCanvas.Visibility = isChecked ? Visibility.Visible : Visibility.Collapsed;
                        })
                        .DisposeWith(dispose);

                    ViewModel
                        .StartPoses
                        .ObserveOnDispatcher() // non UI thread -> UI thread
                        .Subscribe(
                            startPos => {
                                // Clearing first keeps diamonds from a previous emission off the
                                // canvas.
                                StartPosCanvas.Children.Clear();
                                
                                foreach (var start in startPos) {
                                    // The four points outline a 100 by 50 diamond inside its
                                    // bounding box. Red marks positions whose GetVisible is true,
                                    // blue the rest, both at 0.9 opacity.
                                    var polygon = new Polygon() {
                                        Fill = new SolidColorBrush(start.GetVisible() ? Colors.Red : Colors.Blue){ Opacity = 0.9f },
                                        Points = new PointCollection(new []{ new Point(0, 25), new Point(50, 0), new Point(100, 25), new Point(50, 50) })
                                    };

                                    // Left and top place the diamond's bounding box, not its
                                    // centre: a start at 200, 300 covers x 200 to 300 and y 300 to
                                    // 350.
                                    Canvas.SetLeft(polygon, start.GetLeft());
                                    Canvas.SetTop(polygon, start.GetTop());
                                    
                                    StartPosCanvas.Children.Add(polygon);
                                }
                            }
                        )
                        .DisposeWith(dispose);
                }
            );
        }
    }
}
