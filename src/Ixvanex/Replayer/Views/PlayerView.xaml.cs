/*
 * Wires the playback controls to the shared MainVM. A speed combo box lists French labels built
 * from the Speeds enum and converts the chosen label back into a numeric speed for
 * SetPlayingSpeed. The play, next and previous buttons are enabled only while there are steps, and
 * the play button's glyph follows the Playing stream.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ReactiveUI;
using Splat;

namespace Ixvanex.Replayer.Views {
    /// <summary>
    /// Interaction logic for PlayerView.xaml
    /// </summary>
    public partial class PlayerView : ReactiveUserControl<MainVM> {
        /// <summary>
        /// Declaration order fixes the combo-box index of each label, so index 1 is Normal.
        /// </summary>
        public enum Speeds {
            Slow,
            Normal,
            Fast,
            OmegaFast //Très rapide
        }

        public PlayerView() {

            this.InitializeComponent();

            ViewModel = Locator.Current.GetService<MainVM>();

            this.WhenActivated(
                dispose => {
                    SpeedComboBox.ItemsSource = Enum.GetValues(typeof(Speeds)).Cast<Speeds>().Select(e => {
                        switch (e){
                            case Speeds.Slow:
                                return "Lent";
                            case Speeds.Normal:
                                return "Normal";
                            case Speeds.Fast:
                                return "Rapide";
                            case Speeds.OmegaFast:
                                return "Très rapide";
                            default:
                                return "???";
                        }
                    });
                    // This is set before the SelectionChanged subscription below, so this default
                    // choice does not call SetPlayingSpeed.
                    SpeedComboBox.SelectedIndex = 1;

                    // The mapping matches on the displayed strings, so both switches must use
                    // identical labels. Normal falls to the default of 2, and the value falls as
                    // the label gets faster, e.g. Très rapide gives 0.5. An empty AddedItems, as
                    // when a selection is cleared, is dropped.
                    SpeedComboBox
                        .Events()
                        .SelectionChanged
                        .Select(e => e.AddedItems.Cast<string>())
                        .Where(selection => selection.Any())
                        .Select(selection => selection.First())
                        .Select(
                            e => {
                                switch (e) {
                                    case "Lent":
                                        return 5f;
                                    case "Rapide":
                                        return 1f;
                                    case "Très rapide":
                                        return 0.5f;
                                    default:
                                        return 2f;
                                }
                            }
                        )
                        .Subscribe(e => { ViewModel.SetPlayingSpeed(e); })
                        .DisposeWith(dispose);

                    // The buttons are disabled while Steps is null or empty, and enabled as soon
                    // as it holds at least one step.
                    ViewModel
                        .WhenAnyValue(v => v.Steps)
                        .Select(s => s != null && s.Any())
                        .ObserveOnDispatcher() // non UI thread -> UI thread
                        .Subscribe(enabled => {
                             ResumePause.IsEnabled = enabled;
                             Next.IsEnabled        = enabled;
                             Prec.IsEnabled        = enabled;
                        })
                        .DisposeWith(dispose);

                    // Shows the pause glyph while playing and the play glyph otherwise.
                    ViewModel
                        .Playing
                        .ObserveOnDispatcher() // non UI thread -> UI thread
                        .Subscribe(p => ResumePause.Content = p ? "⏸" : "⏵")
                        .DisposeWith(dispose);

                    // Each button only forwards its click to the matching MainVM method; the view
                    // keeps no playback state of its own.
                    ResumePause
                        .Events()
                        .Click
                        .Subscribe(_ => ViewModel.ResumePause())
                        .DisposeWith(dispose);

                    Next
                        .Events()
                        .Click
                        .Subscribe(_ => ViewModel.NextStep())
                        .DisposeWith(dispose);

                    Prec
                        .Events()
                        .Click
                        .Subscribe(_ => ViewModel.PrecStep())
                        .DisposeWith(dispose);
                }
            );
        }
    }
}
