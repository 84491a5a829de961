/*
 * Tests the overlays over the sample replay: the placeholder picture file, the list of fighters at
 * each step, and the insight ranges from a selected cell, first by distance and then through
 * portals. Insight stays empty until InsightEnableChecked turns on. The other switches change
 * whether occupied cells are included and whether ranges are filled in.
 */
using System;
using System.IO;
using System.Linq;
using Ixvanex.Serialization.Enums;
using Replayer.Resources;

namespace Replayer.Tests
{
    public class OverlayTests
    {
        [Fact]
        public void PlaceholderPicture_StandsBesideTheProgramUnderThePathTheViewsOpen()
        {
            // The views open it as a relative path, so from the folder the program is started in.
            var picture = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, Localization.EntityImagePath()));

            // Compares the first four bytes with the PNG signature, so the test checks the file's
            // format and not just that it exists.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, picture[..4]);
        }

        [Fact]
        public void EntitiesInfo_KeepsEveryFighterInOrderWithNoMarkerWhereAbsent()
        {
            var vm = Sample.Open();

            vm.StepSelected = vm.Steps![0];
            var first = vm.EntitiesInfo.Now();
            vm.StepSelected = vm.Steps[12];
            var last = vm.EntitiesInfo.Now();

            var names = new[] { "Aldren", "Brisa", "Gobelin", "Totem" };
            Assert.Equal(names, first.Select(e => e.Title));
            Assert.Equal(names, last.Select(e => e.Title));
            // Every step keeps all four names. Only Marker is null, for a fighter absent at that
            // step.
            Assert.Equal(new[] { true, true, true, false }, first.Select(e => e.Marker != null));
            Assert.Equal(new[] { true, true, false, true }, last.Select(e => e.Marker != null));
        }

        [Fact]
        public void Insight_GivesRangesFromTheSelectedCell()
        {
            var vm = Sample.Open();
            vm.StepSelected = vm.Steps![8];
            vm.SelectCell(258);
            Assert.Empty(vm.Insight.Now());

            // Insight reacts to OnNext on the switch without the cell being selected again.
            vm.InsightEnableChecked.OnNext(true);
            var insight = vm.Insight.Now();
            // The 548 walkable cells but the selected one and the four that hold a fighter.
            Assert.Equal(543, insight.Length);
            Assert.All(insight, c => Assert.Null(c.GetOrder()));
            // At step 8, cell 369 is 8 moves from 258, and entries found by plain distance carry
            // no order.
            Assert.Equal(8, insight.Single(c => c.GetCellId() == 369).GetRange());
            Assert.DoesNotContain(insight, c => c.GetCellId() == 257);

            vm.InsightWithEntityChecked.OnNext(true);
            // With the fighter switch on, the occupied cell 257 joins the list, 2 moves from 258
            // in the same row.
            Assert.Equal(2, vm.Insight.Now().Single(c => c.GetCellId() == 257).GetRange());

            vm.InsightDistanceChecked.OnNext(false);
            // Turning distance off keeps the cells but sets every range to 0.
            Assert.All(vm.Insight.Now(), c => Assert.Equal(0, c.GetRange()));
        }

        [Fact]
        public void Insight_InPortalModeGoesThroughThePortalsInOrder()
        {
            var vm = Sample.Open();
            vm.StepSelected = vm.Steps![8];
            vm.SelectCell(258);
            vm.InsightEnableChecked.OnNext(true);

            vm.SetInsightMode(InsightMode.Portal);
            var insight = vm.Insight.Now();

            // Only the portal cells carry an order, giving the sequence in which they are used.
            Assert.Equal(new[] { (230, 1), (370, 2) }, insight.Where(c => c.GetOrder() != null).Select(c => (c.GetCellId(), c.GetOrder()!.Value)));
            // 8 moves straight, 4 through the portals: 258 to 230, then 370 to 369.
            Assert.Equal(4, insight.Single(c => c.GetCellId() == 369 && c.GetOrder() == null).GetRange());
        }
    }
}
