/*
 * Draws the entities of the selected step on a 1450 by 1025 canvas, one EntityView per layout with
 * the layout as its DataContext. Each SelectedStep value is moved to the dispatcher thread, and
 * the canvas is cleared and rebuilt. A null step leaves the canvas empty.
 */
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvanex.FightService.Actions;
using Splat;
using Ixvanex.Replayer;

namespace Ixvanex.Replayer.Views
{
    public partial class EntitiesView : ReactiveUserControl<MainVM>
    {
        public EntitiesView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(dispose =>
            {
                CanvasEntities.Width = 1450;
                CanvasEntities.Height = 1025;

                // Sorting by PositionY adds entities lower on the map later, and Canvas draws
                // later children above earlier ones when no ZIndex is set, so nearer entities
                // overlap farther ones.
                ViewModel.SelectedStep.Select(s => s?.GetLayouts().OrderBy(e => e.PositionY))
                    .ObserveOnDispatcher()
                    .Subscribe(entities =>
                    {
                        CanvasEntities.Children.Clear();

                        if (entities == null)
                        {
                            return;
                        }

                        foreach (var e in entities)
                        {
                            CanvasEntities.Children.Add(new EntityView()
                            {
                                DataContext = e
                            });
                        }
                    }).DisposeWith(dispose);
            });
        }
    }
}
