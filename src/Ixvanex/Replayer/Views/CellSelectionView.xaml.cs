/*
 * Draws an orange selection marker over the map canvas and moves it to follow MainVM.CellSelected.
 * On each activation the canvas is sized and the marker is rebuilt as a diamond outline with a
 * vertical WallLine rising from the diamond's centre. Each selected cell then positions the marker
 * from the cell's Level, and a null selection hides it.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ReactiveUI;
using System.Windows.Media.Effects;
using Splat;
using System.Reactive.Linq;
using Ixvanex.Replayer.ViewModels;
using Replayer.Rendering;

namespace Ixvanex.Replayer.Views
{
    /// <summary>
    /// Logique d'interaction pour CellSelectionView.xaml
    /// </summary>
    public partial class CellSelectionView : ReactiveUserControl<MainVM>
    {
        public CellSelectionView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();
            this.WhenActivated((dispose) =>
            {
                // These sizes are set before any selection is shown, and the bottom offset
                // computed below is measured within this canvas.
                SelectionCanvas.Width = 1450;
                SelectionCanvas.Height = 1025;
                InitializeSelectionElement();

                ViewModel.CellSelected
                         .ObserveOnDispatcher()
                         .Subscribe(c =>
                         {
                             if (c is null)
                             {
                                 Selection.Visibility = Visibility.Hidden;
                             }
                             else
                             {
                                 Selection.Visibility = Visibility.Visible;
                                 // GetPositionCenter receives the Level as an int, together with
                                 // 100 and 50, the same width and height as the diamond drawn in
                                 // InitializeSelectionElement.
                                 var selectionPoint = CellGeometry.GetPositionCenter((int)c.Level, 100, 50);

                                 Canvas.SetLeft(Selection, selectionPoint.X);
                                 // The Y from GetPositionCenter becomes a bottom offset, so a
                                 // larger Y places the marker lower. For example, Y 100 gives a
                                 // bottom offset of 875, and Y 500 gives 475.
                                 Canvas.SetBottom(Selection, 975 - selectionPoint.Y);
                             }
                         }).DisposeWith(dispose);
            });

        }

        /// <summary>
        /// The marker is built again on every activation, so its old children are removed first.
        /// </summary>
        private void InitializeSelectionElement()
        {
            Selection.Children.Clear();
            var brush = new SolidColorBrush(Color.FromRgb(255, 102, 0));
            // The diamond's points touch the middle of each side of a 100 by 50 box.
            Selection.Children.Add(new System.Windows.Shapes.Polygon()
            {
                Stroke = brush,
                StrokeThickness = 5,
                Points = new System.Windows.Media.PointCollection
                {
                    new Point(0,25),
                    new Point(50,0),
                    new Point(100,25),
                    new Point(50,50)
                }
            });
            // The line is twice as thick as the outline, and its zero-depth black shadow blurs
            // evenly around it.
            var line = new WallLine()
            {
                Stroke = brush,
                StrokeThickness = 10,
                Effect = new DropShadowEffect
                {
                    ShadowDepth = 0,
                    Color = Color.FromRgb(0, 0, 0),
                    Opacity = 0.5,
                    BlurRadius = 5
                }
            };
            line.SetPoints(new System.Windows.Media.PointCollection
            {
                new Point(50,-25),
                new Point(50,25)
            });
            // The line runs from 25 units above the box down to the diamond's centre at (50,25).
            line.SetHeadAngle(60);
            Selection.Children.Add(line);
        }
    }
}
