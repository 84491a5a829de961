using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ixvanex.Replayer.ViewModels;
using Replayer.Rendering;

namespace Ixvanex.ReplayService.Serialization
{
    /// <summary>
    /// A recorded fight, as a .dfxr file holds it: the map, the start positions and one full
    /// snapshot per step.
    /// </summary>
    public class Replay
    {
        /// <summary>
        /// Not stored: the loader sets it from the path.
        /// </summary>
        [JsonIgnore]
        public string FileName { get; set; } = string.Empty;

        public ReplayDate ReplayInitiationDate { get; set; } = new();
        public SlotInfo[] Cells { get; set; } = [];
        public StartPosition[] StartPositions { get; set; } = [];
        public ReplayData[] Frames { get; set; } = [];
    }

    public class ReplayDate
    {
        public DateTime Date { get; set; }

        public int DayOfYear => Date.DayOfYear;

        /// <summary>
        /// The ISO week of the date.
        /// </summary>
        public int CurrentWekkOfYear => ISOWeek.GetWeekOfYear(Date);
    }

    /// <summary>
    /// Reads a .dfxr file (JSON).
    /// </summary>
    public static class ReplayLoader
    {
        private static readonly JsonSerializerOptions Options = new() { Converters = { new JsonStringEnumConverter() } };

        public static Replay Load(string path)
        {
            Replay replay;
            using (var stream = File.OpenRead(path))
            {
                replay = JsonSerializer.Deserialize<Replay>(stream, Options)!;
            }

            replay.FileName = Path.GetFileName(path);
            var walkableCells = replay.Cells.Where(c => c.Valide).Select(c => (ushort)c.Id).ToArray();
            foreach (var frame in replay.Frames)
            {
                frame.WalkableCells = walkableCells;
            }

            return replay;
        }
    }
}
