/*
 * Redraws the effect shapes of the selected step on a 1450 by 1025 canvas. Each SelectedStep value
 * is mapped to its shapes and moved to the dispatcher thread. The canvas is then cleared and
 * refilled, and a null step yields no shapes.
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

namespace Ixvanex.Replayer.Views
{
    public partial class EffectsView : ReactiveUserControl<MainVM>
    {
        public EffectsView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(dispose =>
            {
                CanvasEffects.Width = 1450;
                CanvasEffects.Height = 1025;

                ViewModel.SelectedStep.Select(s => s?.GetShapes())
                    .ObserveOnDispatcher()
                    .Subscribe(effects =>
                    {
                        // Clearing comes before the null check, so deselecting a step also erases
                        // the previous step's effects.
                        CanvasEffects.Children.Clear();

                        if (effects == null)
                        {
                            return;
                        }

                        foreach (var e in effects)
                        {
                            CanvasEffects.Children.Add(e);
                        }
                    }).DisposeWith(dispose);
            });
        }
    }
}
