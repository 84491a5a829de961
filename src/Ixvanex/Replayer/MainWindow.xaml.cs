/*
 * Main replay window. It takes MainVM from the Splat locator and, on each activation, wires
 * view-model streams to the step list, menus and checkboxes, disposing every subscription on
 * deactivation. Data flows both ways: Steps fills StepList and installs a filter on its default
 * view, selecting a row pushes that step into StepSelected, and the step's subtitle comes back as
 * the description text. Playback navigation arrives as NextRequested and PrecRequested and moves
 * the list selection, which then travels the same selection path. A replay can be opened from the
 * menu, by dropping a file on the window, or by a WM_COPYDATA message carrying a path.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Ixvanex.Replayer.ViewModels;
using Ixvanex.ReplayService.Serialization;
using Ixvanex.Serialization.Enums;
using MapOverlay;
using ReactiveUI;
using Replayer.Rendering;
using Splat;

namespace Ixvanex.Replayer;

/// <summary>
/// Logique d'interaction pour MainWindow.xaml
/// </summary>
public partial class MainWindow : ReactiveWindow<MainVM>
{
    public MainWindow()
    {
        InitializeComponent();
        // The view model is set before WhenActivated because every subscription below dereferences
        // ViewModel.
        ViewModel = Locator.Current.GetService<MainVM>();
        this.WhenActivated(d =>
        {
            // WhereNotNull keeps ReplayNameChanged from being called without a replay, since it
            // reads replay members directly.
            ViewModel.WhenAnyValue(v => v.State)
                     .WhereNotNull()
                     .Subscribe(ReplayNameChanged)
                     .DisposeWith(d);

            ViewModel.WhenAnyValue(v => v.Steps)
                     .Subscribe(this.StepsChanged)
                     .DisposeWith(d);

            ViewModel.WhenAnyValue(v => v.StepSelected)
                     .Select(s => s == null ? string.Empty : s.GetSubtitle())
                     .Subscribe(this.StepDescriptionChanged)
                     .DisposeWith(d);

            // Only the first added ReplayData is forwarded. A selection change that only removes
            // items, such as clearing the list, is filtered out and leaves StepSelected unchanged.
            Observable.FromEventPattern<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                          h => StepList.SelectionChanged += h,
                          h => StepList.SelectionChanged -= h)
                      .Select(selectionChanged => selectionChanged.EventArgs.AddedItems.OfType<ReplayData>())
                      .Where(states => states.Any())
                      .Select(states => states.First())
                      .BindTo(ViewModel, v => v.StepSelected)
                      .DisposeWith(d);

            this.OpenMenuItem.Events()
                     .Click
                     .Subscribe(_ => { ViewModel.OpenReplayFileDialog(); })
                     .DisposeWith(d);

            ExitMenuItem.Events()
                        .Click
                        .Subscribe(_ => { Close(); })
                        .DisposeWith(d);

            ViewModel.WhenAnyValue(v => v.InsightMode)
                     .Subscribe(PortalCellCheckChanged)
                     .DisposeWith(d);

            // Click is handled as well as Checked, so a click reaches SetInsightMode even when it
            // raises no Checked event.
            CellModeChecked.Events()
                           .Checked
                           .Subscribe(_ =>
                            {
                                ViewModel.SetInsightMode(InsightMode.Cell);
                            }).DisposeWith(d);

            CellModeChecked.Events()
                           .Click
                           .Subscribe(_ =>
                            {
                                ViewModel.SetInsightMode(InsightMode.Cell);
                            }).DisposeWith(d);

            PortalModeChecked.Events()
                             .Checked
                             .Subscribe(_ =>
                              {
                                  ViewModel.SetInsightMode(InsightMode.Portal);
                              }).DisposeWith(d);

            PortalModeChecked.Events()
                             .Click
                             .Subscribe(_ =>
                              {
                                  ViewModel.SetInsightMode(InsightMode.Portal);
                              }).DisposeWith(d);

            // Any of the four step-type toggles re-runs the list filter, but only while a step
            // list is loaded, because without one there is no view to refresh.
            Observable.Merge(ViewModel.PointVarStepChecked,
                             ViewModel.BoostStepChecked,
                             ViewModel.MarkStepChecked,
                             ViewModel.TriggerStepChecked)
                      .Where(StepListRecordFilter)
                      .Subscribe(FilterChanged)
                      .DisposeWith(d);

            // Requests are moved onto the dispatcher before they touch StepList. The bool is the
            // loop flag passed to NextInternal and PrecInternal.
            ViewModel.NextRequested
                     .ObserveOnDispatcher()
                     .Subscribe(NextInternal)
                     .DisposeWith(d);

            ViewModel.PrecRequested
                     .ObserveOnDispatcher()
                     .Subscribe(PrecInternal)
                     .DisposeWith(d);

            ViewModel.WhenAnyValue(v => v.LoadingScreen)
                     .Select(l => l ? Visibility.Visible : Visibility.Collapsed)
                     .Subscribe(v => LoadingScreen.Visibility = v)
                     .DisposeWith(d);

            // Each call copies the first value of a view-model stream into a control and sends
            // later check changes back through OnNext.
            SubscribeCheckbox(ViewModel.CellNameChecked, NameCellMenuItem, ViewModel.CellNameChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.CellToolTipChecked, ToolTipCellMenuItem, ViewModel.CellToolTipChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.CellElevChecked, ElevCellMenuItem, ViewModel.CellElevChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.OptionalWallsChecked, OptionalWallItem, ViewModel.OptionalWallsChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.StartPosChecked, StartPosMenuItem, ViewModel.StartPosChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.MarkChecked, MarkMenuItem, ViewModel.MarkChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.InsightEnableChecked, InsightEnableItem, ViewModel.InsightEnableChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.InsightDistanceChecked, InsightDistanceItem, ViewModel.InsightDistanceChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.InsightWithEntityChecked, InsightWithEntityItem, ViewModel.InsightWithEntityChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.PointVarStepChecked, CheckBoxPointVar, ViewModel.PointVarStepChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.TriggerStepChecked, CheckBoxTrigger, ViewModel.TriggerStepChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.BoostStepChecked, CheckBoxBoost, ViewModel.BoostStepChecked.OnNext, d);
            SubscribeCheckbox(ViewModel.MarkStepChecked, CheckBoxMark, ViewModel.MarkStepChecked.OnNext, d);
        });
    }

    private void ReplayNameChanged(Replay replay)
    {
        // The title is the file name followed by two replay-date numbers in brackets. For example,
        // FileName "a.dfxr", DayOfYear 12 and CurrentWekkOfYear 2 give "a.dfxr [12,2]".
        ReplayName.Text = $"{replay.FileName} [{replay.ReplayInitiationDate.DayOfYear},{replay.ReplayInitiationDate.CurrentWekkOfYear}]";
    }

    private void StepsChanged(ReplayData[]? steps)
    {
        // A null array clears the list and skips the filter setup, since there is no view to
        // filter.
        StepList.ItemsSource = steps;
        if (StepList.ItemsSource == null)
        {
            return;
        }

        // The default view is the one StepList displays and FilterChanged refreshes, so its Filter
        // hides rows in the list itself. Each new array gets its own view, which is why the filter
        // is set again on every change.
        var mui = CollectionViewSource.GetDefaultView(StepList.ItemsSource);
        mui.Filter = StepListFilter;
    }

    private void StepDescriptionChanged(string? description)
    {
        StepStateDescription.Text = description;
    }

    /// <summary>
    /// The toggled value is ignored. Refresh re-runs StepListFilter, which reads each toggle's
    /// current value from the view model.
    /// </summary>
    private void FilterChanged(bool val)
    {
        var view = CollectionViewSource.GetDefaultView(StepList.ItemsSource);
        view.Refresh();
    }

    private bool StepListFilter(object item)
    {
        // Items that are not ReplayData are always shown.
        if (!(item is ReplayData s))
        {
            return true;
        }

        // Each step type follows its own toggle. A FlagAction is tied to the trigger toggle only
        // when it is not initial and its TargetCell is zero or more; otherwise it falls to the
        // default arm and stays visible. For example, a FlagAction with TargetCell -1 remains
        // listed with the trigger toggle off.
        return s.Action switch
        {
            BoostStep _ => this.ViewModel.BoostStepChecked.Value,
            MarkStep _ => this.ViewModel.MarkStepChecked.Value,
            PointVarStep _ => this.ViewModel.PointVarStepChecked.Value,
            FlagAction f when !(f.IsInitial || f.TargetCell < 0) => this.ViewModel.TriggerStepChecked.Value,
            _ => true
        };
    }

    private static void SubscribeCheckbox(IObservable<bool> defaultValue, MenuItem item, Action<bool> setter, CompositeDisposable dispose)
    {
        // Take(1) applies only the stream's first value to the item. Later values from the stream
        // do not change IsChecked.
        defaultValue.Take(1)
                    .ObserveOnDispatcher()
                    .Subscribe(isChecked =>
                    {
                        item.IsChecked = isChecked;
                    })
                    .DisposeWith(dispose);

        // Checked and Unchecked fire on any change of IsChecked, not only on user clicks, so
        // programmatic changes also reach the setter.
        item.Events()
            .Checked
            .Subscribe(_ =>
             {
                 setter(true);
             }).DisposeWith(dispose);

        item.Events()
            .Unchecked
            .Subscribe(_ =>
             {
                 setter(false);
             }).DisposeWith(dispose);
    }

    /// <summary>
    /// Steps back through the list's rows. With no selection it jumps to the last row; at the first
    /// row it wraps to the last only when loop is true. For example, with 5 rows, index 0 and loop
    /// false keep index 0, while index 3 becomes 2.
    /// </summary>
    private void PrecInternal(bool loop)
    {
        var selectedIndex = StepList.SelectedIndex;
        if (selectedIndex == -1)
        {
            StepList.SelectedIndex = StepList.Items.Count - 1;
        }
        else if (selectedIndex == 0)
        {
            if (loop)
            {
                StepList.SelectedIndex = StepList.Items.Count - 1;
            }
        }
        else
        {
            StepList.SelectedIndex = selectedIndex - 1;
        }

        // Scrolling keeps the newly selected step visible. The selection change itself drives
        // StepSelected through the SelectionChanged subscription.
        StepList.ScrollIntoView(StepList.SelectedItem);
    }

    /// <summary>
    /// Forward counterpart of PrecInternal. No selection goes to row 0; at the last row it wraps to
    /// 0 when loop is true, otherwise it asks the view model to pause and leaves the last row
    /// selected.
    /// </summary>
    private void NextInternal(bool loop)
    {
        var selectedIndex = StepList.SelectedIndex;
        if (selectedIndex == -1)
        {
            StepList.SelectedIndex = 0;
        }
        else if (selectedIndex == StepList.Items.Count - 1)
        {
            if (loop)
            {
                StepList.SelectedIndex = 0;
            }
            else
            {
                ViewModel.Pause();
            }
        }
        else
        {
            StepList.SelectedIndex = selectedIndex + 1;
        }

        StepList.ScrollIntoView(StepList.SelectedItem);
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
        // The hook is attached here because the window's native handle exists once the source is
        // initialized. WndProc then sees the messages sent to this window.
        base.OnSourceInitialized(e);
        (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(WndProc);
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        // Only WM_COPYDATA is acted on; other messages stay unhandled, and IntPtr.Zero is returned
        // in both cases.
        if (msg == NativeMethods.WM_COPYDATA)
        {
            handled = true;
            // lpData is marshalled as a UTF-16 string, so the sending side must fill it in the
            // same way.
            NativeMethods.COPYDATASTRUCT lParamStruct = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.COPYDATASTRUCT));
            // The string in lpData is used as the path of the replay to open.
            ViewModel.OpenReplayAsync(lParamStruct.lpData);
        }

        return IntPtr.Zero;
    }

    protected override void OnDrop(DragEventArgs e)
    {
        // A drop that fails validation is left unhandled.
        if (DataObjectValidFile(e.Data, out var path))
        {
            ViewModel.OpenReplayAsync(path);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Only the first dropped path is considered. It must name an existing file whose extension,
    /// without the dot, is exactly "dfxr", so "x.DFXR" or a folder is rejected and path stays null.
    /// </summary>
    private bool DataObjectValidFile(IDataObject dataObject, out string? path)
    {
        path = null;
        if (!dataObject.GetDataPresent(DataFormats.FileDrop))
        {
            return false;
        }

        if (dataObject.GetData(DataFormats.FileDrop) is not string[] paths)
        {
            return false;
        }

        if (paths.Length == 0)
        {
            return false;
        }

        if (!System.IO.File.Exists(paths[0]))
        {
            return false;
        }

        var extension = System.IO.Path.GetExtension(paths[0])?.TrimStart('.');
        if (extension != "dfxr")
        {
            return false;
        }

        path = paths[0];
        return true;
    }

    /// <summary>
    /// The toggle value is not used; the check only requires that a step list is loaded.
    /// </summary>
    private bool StepListRecordFilter(bool isChecked)
    {
        return StepList.ItemsSource != null;
    }

    private void PortalCellCheckChanged(InsightMode mode)
    {
        // A mode other than Portal or Cell clears both controls. Setting IsChecked to true raises
        // Checked, whose handler calls SetInsightMode with the mode just shown.
        PortalModeChecked.IsChecked = mode == InsightMode.Portal;
        CellModeChecked.IsChecked = mode == InsightMode.Cell;
    }
}

#region Win32 API
/// <summary>
/// Win32 declarations for WM_COPYDATA messaging; the window above uses the message id and reads the
/// incoming COPYDATASTRUCT.
/// </summary>
internal class NativeMethods
{
    public const int WM_COPYDATA = 0x004A;

    [DllImport("User32.dll", EntryPoint = "SendMessage")]
    public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

    [DllImport("User32.dll", EntryPoint = "FindWindow")]
    public static extern IntPtr FindWindow(string? lpClassName, string lpWindowName);

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Field order follows the Win32 COPYDATASTRUCT layout, which Marshal.PtrToStructure in WndProc
    /// relies on.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        /// <summary>
        /// cbData is the byte count of the data the sender passes; WndProc does not read it.
        /// </summary>
        public int cbData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpData;
    }
}
#endregion
