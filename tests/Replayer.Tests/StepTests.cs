/*
 * Tests the step subtitles of the sample replay and MainVM's playback commands. The commands run
 * under a TestScheduler, whose virtual time drives the playback timer without real waiting.
 */
using System;
using System.Collections.Generic;
using Ixvanex.Replayer;
using Microsoft.Reactive.Testing;

namespace Replayer.Tests
{
    public class StepTests
    {
        [Fact]
        public void GetSubtitle_DescribesTheStepWithTheNamesOfItsFighters()
        {
            var steps = Sample.Open().Steps!;

            // A point variation of a known action shows the amount without its sign.
            Assert.Equal("AldrenPointSeparatorPointFormat129 2", steps[2].GetSubtitle());
            Assert.Equal("GobelinWordSeparatorFlagActiveWordSeparatorPiègeWordSeparatorFlagOn", steps[3].GetSubtitle());
            // Each hit of a route step gets its own line, joined by Environment.NewLine.
            Assert.Equal("AldrenValueSeparator30DetailSeparator7" + Environment.NewLine + "GobelinValueSeparator-15DetailSeparator3", steps[5].GetSubtitle());
            // A summary is formatted in the list only; its description is its type's name.
            Assert.Equal("SummaryAction", steps[12].GetSubtitle());
        }

        [Fact]
        public void Playback_ButtonsLoopAndTicksDoNot()
        {
            var scheduler = new TestScheduler();
            var vm = new MainVM(scheduler);
            var next = new List<bool>();
            var prec = new List<bool>();
            vm.NextRequested.Subscribe(next.Add);
            vm.PrecRequested.Subscribe(prec.Add);

            vm.NextStep();
            vm.PrecStep();
            // A button press pushes true on its request stream.
            Assert.Equal(new[] { true }, next);
            Assert.Equal(new[] { true }, prec);

            vm.ResumePause();
            Assert.True(vm.Playing.Value);
            // Four seconds of virtual time bring two timer ticks after the button's true, and each
            // tick pushes false.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(4).Ticks);
            Assert.Equal(new[] { true, false, false }, next);

            vm.SetPlayingSpeed(0.5);
            scheduler.AdvanceBy(TimeSpan.FromSeconds(1).Ticks);
            // After SetPlayingSpeed(0.5), one more second brings two more ticks.
            Assert.Equal(5, next.Count);

            vm.ResumePause();
            Assert.False(vm.Playing.Value);
            // Pausing stops the timer, so ten more seconds add nothing to the five.
            scheduler.AdvanceBy(TimeSpan.FromSeconds(10).Ticks);
            Assert.Equal(5, next.Count);
        }
    }
}
