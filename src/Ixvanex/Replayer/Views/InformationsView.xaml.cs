/*
 * Keeps a tab control in step with EntitiesInfo. The first tab always holds the selected-cell
 * view, and one tab per entry follows, titled by Title and holding an EntityInformations panel
 * when the entry has a Marker. If the existing titles match the new entries in order, the tabs are
 * refreshed in place by UpdateTabs; otherwise InitializeTabs rebuilds them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvanex.FightService.Actions;
using Splat;
using Replayer.Rendering;

namespace Ixvanex.Replayer.Views
{
    public partial class InformationsView : ReactiveUserControl<MainVM>
    {
        public InformationsView()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(dispose =>
            {
                ViewModel.EntitiesInfo
                    .ObserveOnDispatcher()
                    .Subscribe(entities =>
                    {
                        var wrapper = TabControl.ItemsSource?.Cast<TabItem>();
                        // Skip(1) drops the fixed selected-cell tab, so tabItems[i] lines up with
                        // entities[i].
                        var tabItems = wrapper?.Skip(1).ToArray() ?? new TabItem[] { };
                        // Comparing titles in order means any reorder, addition or removal
                        // triggers a full rebuild. With no tabs yet, they are always built, so an
                        // empty first list still gives the selected-cell tab.
                        if (wrapper != null && tabItems.Select(t => t.Header.ToString()).SequenceEqual(entities.Select(e => e.Title)))
                        {
                            UpdateTabs(tabItems, entities);
                            return;
                        }

                        InitializeTabs(entities);
                    }).DisposeWith(dispose);
            });
        }

        /// <summary>
        /// Builds a fresh list of tabs and assigns it whole, so any earlier tabs and their panels
        /// are dropped.
        /// </summary>
        private void InitializeTabs(ImageEntry[] entities)
        {
            TabControl.ItemsSource = null;

            IList<TabItem> tabs = new List<TabItem>
            {
                new TabItem()
                {
                    Header = "Cellule sélectionnée",
                    Content = new CellSelectedInformationsView()
                },
            };

            foreach (var e in entities)
            {
                var tab = new TabItem()
                {
                    Header = e.Title
                };

                // An entry without a Marker gets a tab with a header only and no content.
                if (e.Marker != null)
                {
                    var entityInfo = new EntityInformations();
                    entityInfo.SetValues(e.Marker, e.Picture);
                    tab.Content = entityInfo;
                }

                tabs.Add(tab);
            }

            TabControl.ItemsSource = tabs;
        }

        /// <summary>
        /// Relies on the caller having checked that the tabs and entries match in count and order,
        /// since each tab is paired with the entry at the same index.
        /// </summary>
        private static void UpdateTabs(TabItem[] allTabsEntities, ImageEntry[] entities)
        {
            for (int i = 0; i < allTabsEntities.Length; i++)
            {
                var tab = allTabsEntities[i];
                var entity = entities[i];
                // There are four cases: no content and no marker leaves the tab alone; a new
                // marker creates a panel; a marker with an existing panel refreshes that panel;
                // and content without a marker is cleared.
                if (tab.Content != null || entity.Marker != null)
                {
                    if (tab.Content == null && entity.Marker != null)
                    {
                        var entityInfo = new EntityInformations();
                        entityInfo.SetValues(entity.Marker, entity.Picture);
                        tab.Content = entityInfo;
                    }
                    else if (tab.Content != null && entity.Marker != null)
                    {
                        (tab.Content as EntityInformations).SetValues(entity.Marker, entity.Picture);
                    }
                    else
                    {
                        tab.Content = null;
                    }
                }
            }
        }
    }
}
