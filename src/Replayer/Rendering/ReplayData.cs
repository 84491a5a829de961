using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Windows;
using MapOverlay;
using Replayer.Actions;
using Replayer.Model;

namespace Replayer.Rendering
{
    /// <summary>
    /// One step of a replay: its action, and a full snapshot of what stands on the map.
    /// </summary>
    public class ReplayData
    {
        public ReplayAction Action { get; set; } = null!;
        public MarkerSet Markers { get; set; } = new();

        /// <summary>
        /// The map's walkable cells, handed over by the loader.
        /// </summary>
        [JsonIgnore]
        public ushort[] WalkableCells { get; set; } = [];

        public string GetSubtitle() => InlineFormatter.DescribeValue(this);

        public IEnumerable<FrameworkElement> GetShapes() => RouteOverlayFactory.CreateRouteElements(this);

        public IEnumerable<FrameworkElement> GetLabels() => SymbolFactory.CreateSymbols(this, WalkableCells);

        public IEnumerable<ItemLayout> GetLayouts() => Markers.Fighters.Select(f => new ItemLayout(f));
    }
}
