/*
 * Side panel that lists what is known about the cell currently selected in MainVM. Each
 * CellSelected value replaces the panel. Null shows a placeholder and clears the tabs; otherwise
 * the header shows the cell's Level and a fresh tab list is built, with one tab per item layout
 * followed by a single marks tab when there are descriptors.
 */
using Ixvanex.Replayer.ViewModels;
using ReactiveUI;
using Replayer.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using DynamicData;
using Splat;
using Frame = Replayer.Rendering.Frame;

namespace Ixvanex.Replayer.Views
{
    /// <summary>
    /// Logique d'interaction pour CellSelectedInformationsView.xaml
    /// </summary>
    public partial class CellSelectedInformationsView : ReactiveUserControl<MainVM>
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        public CellSelectedInformationsView()
        {
            InitializeComponent();

            ViewModel = Locator.Current.GetService<MainVM>();
            this.WhenActivated((CompositeDisposable dispose) =>
            {
                ViewModel.CellSelected
                         .ObserveOnDispatcher()
                         .Subscribe(c =>
                         {
                             if (c is null)
                             {
                                 CellId.Text = "Aucune cellule selectionnée";
                                 TabControl.ItemsSource = null;
                             }
                             else
                             {
                                 CellId.Text = $"Cellule {c.Level}";
                                 IList<TabItem> list = new List<TabItem>();
                                 // The two iterators are lazy. AddRange runs them here inside the
                                 // dispatcher callback, so every TabItem is created on the UI
                                 // thread, with entity tabs ahead of the marks tab.
                                 list.AddRange(GetEntitiesTabs(c));
                                 list.AddRange(GetMarksTab(c));

                                 TabControl.ItemsSource = list;
                                 // The first tab is selected so each new cell opens on its first
                                 // tab.
                                 TabControl.SelectedIndex = 0;
                             }
                         }).DisposeWith(dispose);
            });
        }

        private IEnumerable<TabItem> GetMarksTab(Frame c)
        {
            // Descriptors that are null or empty produce no marks tab at all.
            if (c.Descriptors is null)
            {
                yield break;
            }

            if (!c.Descriptors.Any())
            {
                yield break;
            }

            StackPanel p = new()
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(10)
            };
            // Each descriptor becomes one bullet line. The Note is left out when the Title already
            // contains it, and the Title is left out when it equals the Subtitle. For example, an
            // active mark with Title "A", Subtitle "A" and Note "n" gives "• n de A".
            foreach (ItemDescriptor mark in c.Descriptors)
            {
                string isDisabled = mark.IsActive ? string.Empty : " (désactivé) ";
                string suffix = mark.Title.Contains(mark.Note) ? string.Empty : $"{mark.Note} ";
                string prefix = mark.Title.Equals(mark.Subtitle) ? string.Empty : $"{mark.Title} ";

                p.Children.Add(new TextBlock
                {
                    Text = $"• {suffix}{prefix}{isDisabled}de {mark.Subtitle}",
                });
            }

            yield return new TabItem
            {
                Header = "Marques",
                Content = p
            };
        }

        private IEnumerable<TabItem> GetEntitiesTabs(Frame c)
        {
            // A null Layouts yields no entity tabs; otherwise each layout gets its own tab headed
            // by its marker's name.
            if (c.Layouts is null)
            {
                yield break;
            }

            foreach (ItemLayout entity in c.Layouts)
            {
                var entityView = new EntityInformations();
                entityView.SetValues(entity.Marker, entity.Image);

                yield return new TabItem
                {
                    Header = entity.Marker.GetName(),
                    Content = entityView
                };
            }
        }
    }
}
