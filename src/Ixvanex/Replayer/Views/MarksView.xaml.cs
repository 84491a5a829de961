/*
 * Shows the labels of the selected step on an overlay canvas sized like the other map layers, and
 * shows or hides that canvas as MarkChecked changes.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using ReactiveUI;
using Splat;

namespace Ixvanex.Replayer.Views {
    /// <summary>
    /// Interaction logic for MarksView.xaml
    /// </summary>
    public partial class MarksView : ReactiveUserControl<MainVM>
    {
        public MarksView()
        {
            this.InitializeComponent();

            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(
                dispose => {
                    Canvasmarks.Width = 1450;
                    Canvasmarks.Height = 1025;

                    // A null step maps to null labels, which leaves the canvas empty after the
                    // clear. Otherwise each label element is added in the order GetLabels yields
                    // it, so later ones draw on top.
                    ViewModel
                        .SelectedStep
                        .Select(s => s?.GetLabels())
                        .ObserveOnDispatcher()
                        .Subscribe(effects => {
                            Canvasmarks.Children.Clear();
                            if (effects == null){
                                return;
                            }
                            foreach (var effect in effects)
                                Canvasmarks.Children.Add(effect);
                        })
                        .DisposeWith(dispose);

                    // Hidden, unlike Collapsed, keeps the canvas in layout while invisible.
                    ViewModel.MarkChecked.Select(isChecked => isChecked ? Visibility.Visible : Visibility.Hidden)
                        .ObserveOnDispatcher()
                        .Subscribe(visibility => { Canvasmarks.Visibility = visibility; }).DisposeWith(dispose);
                }
            );
        }
    }
}
