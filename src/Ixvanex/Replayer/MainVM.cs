using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Ixvanex.Replayer.ViewModels;
using Ixvanex.ReplayService.Serialization;
using Ixvanex.Serialization.Enums;
using Microsoft.Win32;
using ReactiveUI;
using Replayer.Rendering;

namespace Ixvanex.Replayer;

/// <summary>
/// The open replay, the selected step and cell, the display toggles and the playback, shared by
/// every view.
/// </summary>
public class MainVM : ReactiveObject
{
    private readonly BehaviorSubject<SlotInfo?> _cellHover = new(null);
    private readonly BehaviorSubject<short?> _cellSelected = new(null);
    private readonly BehaviorSubject<double> _playingSpeed = new(2);
    private readonly Subject<bool> _nextRequested = new();
    private readonly Subject<bool> _precRequested = new();

    private Replay? _state;
    private ReplayData[]? _steps;
    private ReplayData? _stepSelected;
    private InsightMode _insightMode;
    private bool _loadingScreen;

    /// <summary>
    /// The playing ticks run on the scheduler, the default one unless a test hands its own.
    /// </summary>
    public MainVM(IScheduler? scheduler = null)
    {
        SelectedStep = this.WhenAnyValue(v => v.StepSelected);
        var state = this.WhenAnyValue(v => v.State).WhereNotNull();
        Cells = state.Select(s => s.Cells);
        StartPoses = state.Select(s => s.StartPositions);
        CellSelected = _cellSelected.CombineLatest(SelectedStep, CreateFrame);
        EntitiesInfo = SelectedStep.Select(GetEntitiesInfo);
        Insight = Observable.CombineLatest(InsightEnableChecked, InsightDistanceChecked, InsightWithEntityChecked,
                                           this.WhenAnyValue(v => v.InsightMode), _cellSelected, SelectedStep, GetInsight);

        // While playing, one step forward every chosen number of seconds; a new speed restarts
        // the wait.
        Playing.CombineLatest(_playingSpeed, (playing, seconds) => playing
                   ? Observable.Timer(TimeSpan.FromSeconds(seconds), scheduler ?? DefaultScheduler.Instance).Repeat()
                   : Observable.Never<long>())
               .Switch()
               .Subscribe(_ => _nextRequested.OnNext(false));
    }

    public Replay? State
    {
        get => _state;
        set => this.RaiseAndSetIfChanged(ref _state, value);
    }

    public ReplayData[]? Steps
    {
        get => _steps;
        set => this.RaiseAndSetIfChanged(ref _steps, value);
    }

    public ReplayData? StepSelected
    {
        get => _stepSelected;
        set => this.RaiseAndSetIfChanged(ref _stepSelected, value);
    }

    public InsightMode InsightMode
    {
        get => _insightMode;
        set => this.RaiseAndSetIfChanged(ref _insightMode, value);
    }

    public bool LoadingScreen
    {
        get => _loadingScreen;
        set => this.RaiseAndSetIfChanged(ref _loadingScreen, value);
    }

    public BehaviorSubject<bool> CellNameChecked { get; } = new(false);
    public BehaviorSubject<bool> CellToolTipChecked { get; } = new(true);
    public BehaviorSubject<bool> CellElevChecked { get; } = new(true);
    public BehaviorSubject<bool> OptionalWallsChecked { get; } = new(false);
    public BehaviorSubject<bool> StartPosChecked { get; } = new(true);
    public BehaviorSubject<bool> MarkChecked { get; } = new(true);
    public BehaviorSubject<bool> InsightEnableChecked { get; } = new(false);
    public BehaviorSubject<bool> InsightDistanceChecked { get; } = new(true);
    public BehaviorSubject<bool> InsightWithEntityChecked { get; } = new(false);
    public BehaviorSubject<bool> PointVarStepChecked { get; } = new(true);
    public BehaviorSubject<bool> TriggerStepChecked { get; } = new(true);
    public BehaviorSubject<bool> BoostStepChecked { get; } = new(true);
    public BehaviorSubject<bool> MarkStepChecked { get; } = new(true);
    public BehaviorSubject<bool> Playing { get; } = new(false);

    public IObservable<ReplayData?> SelectedStep { get; }
    public IObservable<SlotInfo[]> Cells { get; }
    public IObservable<StartPosition[]> StartPoses { get; }
    public IObservable<SlotInfo?> CellHover => _cellHover;
    public IObservable<Frame?> CellSelected { get; }
    public IObservable<ImageEntry[]> EntitiesInfo { get; }
    public IObservable<InsightCell[]> Insight { get; }

    /// <summary>
    /// Ask the window to move one step forward or back; the value tells whether to wrap around at
    /// the end (true from the buttons, false from the playing ticks).
    /// </summary>
    public IObservable<bool> NextRequested => _nextRequested;
    public IObservable<bool> PrecRequested => _precRequested;

    public void OpenReplay(string path)
    {
        Show(ReplayLoader.Load(path));
    }

    /// <summary>
    /// Loads off the UI thread behind the loading screen. A file that fails to load leaves the open
    /// replay as it was, and the returned task faults.
    /// </summary>
    public async Task OpenReplayAsync(string path)
    {
        LoadingScreen = true;
        try
        {
            Show(await Task.Run(() => ReplayLoader.Load(path)));
        }
        finally
        {
            LoadingScreen = false;
        }
    }

    public void OpenReplayFileDialog()
    {
        var dialog = new OpenFileDialog { Filter = "Replay (*.dfxr)|*.dfxr" };
        if (dialog.ShowDialog() == true)
        {
            OpenReplayAsync(dialog.FileName);
        }
    }

    private void Show(Replay replay)
    {
        StepSelected = null;
        State = replay;
        Steps = replay.Frames;
    }

    public void SetInsightMode(InsightMode mode)
    {
        InsightMode = mode;
    }

    public void SetCellHover(short? cell)
    {
        _cellHover.OnNext(cell is short code ? State?.Cells[code] : null);
    }

    public void SelectCell(short cell)
    {
        _cellSelected.OnNext(cell);
    }

    public void ResumePause()
    {
        Playing.OnNext(!Playing.Value);
    }

    public void Pause()
    {
        Playing.OnNext(false);
    }

    public void SetPlayingSpeed(double seconds)
    {
        _playingSpeed.OnNext(seconds);
    }

    public void NextStep()
    {
        _nextRequested.OnNext(true);
    }

    public void PrecStep()
    {
        _precRequested.OnNext(true);
    }

    private static Frame? CreateFrame(short? cell, ReplayData? step)
    {
        if (cell is not short code || step is null)
        {
            return null;
        }

        return new Frame(code,
                         step.GetLayouts().Where(l => l.Marker.Cell == code).ToArray(),
                         step.Markers.Rules.Where(r => r.Cell == code)
                             .Select(r => new ItemDescriptor(r.IsActive, r.Name, r.Number.ToString(), VisualHelpers.GetLabelByKey(r.Key, step.Markers)))
                             .ToArray());
    }

    /// <summary>
    /// Every fighter of the replay, in the order they first appear, with its state at this step.
    /// </summary>
    private ImageEntry[] GetEntitiesInfo(ReplayData? step)
    {
        if (step is null || Steps is null)
        {
            return [];
        }

        return Steps.SelectMany(s => s.Markers.Fighters)
                    .DistinctBy(f => f.Key)
                    .Select(f => new ImageEntry(f.GetName(), VisualHelpers.FindMarkerByKey(f.Key, step.Markers)))
                    .ToArray();
    }

    /// <summary>
    /// The walkable cells with their distance from the selected cell, and in Portal mode the
    /// step's portals in order, through which a way may be shorter.
    /// </summary>
    private static InsightCell[] GetInsight(bool enabled, bool withDistance, bool withEntity, InsightMode mode, short? cell, ReplayData? step)
    {
        if (!enabled || cell is not short origin || step is null)
        {
            return [];
        }

        var portals = mode == InsightMode.Portal
            ? step.Markers.Rules.Where(r => r.Category == Category.Portal).OrderBy(r => r.Number).Select(r => r.Cell).ToArray()
            : [];

        int GetRange(int target)
        {
            var direct = CellGeometry.Distance(origin, target);
            return portals.Length == 0
                ? direct
                : Math.Min(direct, CellGeometry.Distance(origin, portals[0]) + CellGeometry.Distance(portals[^1], target));
        }

        var ranges = step.WalkableCells
                         .Where(c => c != origin && (withEntity || step.Markers.Fighters.All(f => f.Cell != c)))
                         .Select(c => new InsightCell(c, withDistance ? GetRange(c) : 0, null));
        return ranges.Concat(portals.Select((p, i) => new InsightCell(p, 0, i + 1))).ToArray();
    }
}
