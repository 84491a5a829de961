/*
 * User control for one map cell that mirrors three view-model toggles into its own dependency
 * properties: cell elevation, optional walls and cell-name visibility. Each stream is observed on
 * the dispatcher for the whole activation, so every later value, not only the first, updates the
 * property.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Ixvanex.Replayer.ViewModels;
using ReactiveUI;
using Splat;

namespace Ixvanex.Replayer.Views
{
    public partial class Cell : ReactiveUserControl<MainVM>
    {
        /// <summary>
        /// Registered under the name "CellName", which is the name bindings use. The default,
        /// Collapsed, keeps the name hidden until CellNameChecked emits.
        /// </summary>
        public static readonly DependencyProperty cellNameProperty = DependencyProperty.Register("CellName", typeof(Visibility),
            // Owner type
            typeof(Cell),
            // Metadata
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Defaults to true, so elevation stays on until CellElevChecked supplies a value.
        /// </summary>
        public static readonly DependencyProperty cellElevProperty = DependencyProperty.Register("CellElev", typeof(bool),
            // Owner type
            typeof(Cell),
            // Metadata
            new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false until OptionalWallsChecked emits.
        /// </summary>
        public static readonly DependencyProperty IsOptionalCheckedProperty = DependencyProperty.Register("IsOptionalChecked", typeof(bool),
            // Owner type
            typeof(Cell),
            // Metadata
            new PropertyMetadata(false));

        public Visibility CellName
        {
            get => (Visibility)GetValue(cellNameProperty);
            set => SetValue(cellNameProperty, value);
        }

        public bool CellElev
        {
            get => (bool)GetValue(cellElevProperty);
            set => SetValue(cellElevProperty, value);
        }

        public bool IsOptionalChecked
        {
            get => (bool)GetValue(IsOptionalCheckedProperty);
            set => SetValue(IsOptionalCheckedProperty, value);
        }

        public Cell()
        {
            InitializeComponent();
            ViewModel = Locator.Current.GetService<MainVM>();
            this.WhenActivated((dispose) =>
            {
                // Values are moved to the dispatcher because SetValue on a dependency property
                // must run on the control's thread.
                ViewModel.CellElevChecked.ObserveOnDispatcher()
                        .Subscribe(isChecked =>
                         {
                             CellElev = isChecked;
                         })
                        .DisposeWith(dispose);

                ViewModel.OptionalWallsChecked.ObserveOnDispatcher()
                        .Subscribe(isChecked =>
                         {
                             IsOptionalChecked = isChecked;
                         })
                        .DisposeWith(dispose);

                ViewModel.CellNameChecked.ObserveOnDispatcher()
                        .Subscribe(isChecked =>
                         {
                             // A false toggle maps to Collapsed rather than Hidden, so a hidden
                             // name takes no layout space.
                             CellName = isChecked ? Visibility.Visible : Visibility.Collapsed;
                         })
                        .DisposeWith(dispose);
            });
        }
    }
}
