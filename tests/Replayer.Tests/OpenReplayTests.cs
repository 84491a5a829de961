/*
 * Tests opening a replay: the name, date, steps and map of the sample file. It also checks that a
 * file that fails to parse throws while the replay already open stays in place, with LoadingScreen
 * raised and then lowered around the attempt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Ixvanex.Replayer;
using ReactiveUI;
using Replayer.Rendering;

namespace Replayer.Tests
{
    public class OpenReplayTests
    {
        [Fact]
        public void OpenReplay_ShowsTheNameDateStepsAndMapOfTheFile()
        {
            var vm = Sample.Open();

            Assert.Equal("sample.dfxr", vm.State!.FileName);
            // 2026-03-14 is the 73rd day of the year, in ISO week 11.
            Assert.Equal(73, vm.State.ReplayInitiationDate.DayOfYear);
            Assert.Equal(11, vm.State.ReplayInitiationDate.CurrentWekkOfYear);
            Assert.Equal(14, vm.Steps!.Length);
            Assert.IsType<TurnStep>(vm.Steps[0].Action);
            var cells = vm.Cells.Now();
            Assert.Equal(560, cells.Length);
            Assert.Equal(12, cells.Count(c => !c.Valide));
            Assert.Equal(6, vm.StartPoses.Now().Length);
        }

        [Fact]
        public async Task OpenReplayAsync_BrokenFile_FaultsAndKeepsTheOpenReplay()
        {
            var vm = Sample.Open();
            var broken = Path.GetTempFileName();
            // Truncated JSON, so deserialisation fails partway through with a JsonException.
            File.WriteAllText(broken, "{ \"Frames\": [ { \"Action\": ");
            var loading = new List<bool>();
            // WhenAnyValue emits the current value on subscribe, which gives the leading false
            // before the load's true and false.
            vm.WhenAnyValue(v => v.LoadingScreen).Subscribe(loading.Add);
            try
            {
                await Assert.ThrowsAnyAsync<JsonException>(() => vm.OpenReplayAsync(broken));
            }
            finally
            {
                File.Delete(broken);
            }

            // The failed load leaves State and Steps as the sample set them.
            Assert.Equal("sample.dfxr", vm.State!.FileName);
            Assert.Equal(14, vm.Steps!.Length);
            Assert.Equal(new[] { false, true, false }, loading);
        }
    }
}
