/*
 * Tests the map: hovering and selecting cells on the sample replay's view model, and the cell
 * coordinates and zone search of CellGeometry and SymbolFactory. The selection test shows that a
 * cell's frame is built from the selected step, so the frame is null until a step is chosen.
 */
using System;
using System.Linq;
using MapOverlay;
using Replayer.Rendering;

namespace Replayer.Tests
{
    public class MapTests
    {
        [Fact]
        public void SetCellHover_GivesTheHoveredCellThenNone()
        {
            var vm = Sample.Open();

            vm.SetCellHover(257);
            // A hovered cell's name is its id as text.
            Assert.Equal("257", vm.CellHover.Now()!.Name);

            vm.SetCellHover(null);
            Assert.Null(vm.CellHover.Now());
        }

        [Fact]
        public void SelectCell_GivesTheFightersAndMarksOfTheCellAtTheSelectedStep()
        {
            var vm = Sample.Open();
            vm.SelectCell(257);
            Assert.Null(vm.CellSelected.Now());

            // Choosing a step after the cell recomputes the frame without selecting the cell
            // again.
            vm.StepSelected = vm.Steps![8];
            var frame = vm.CellSelected.Now()!;
            // Level holds the id of the selected cell.
            Assert.Equal(257, frame.Level);
            Assert.Equal("Gobelin", Assert.Single(frame.Layouts).Marker.GetName());
            Assert.Equal(new ItemDescriptor(true, "Glyphe", "3", "Aldren"), Assert.Single(frame.Descriptors));

            // A cell with nothing on it still gives a frame, with empty arrays rather than null.
            vm.SelectCell(100);
            frame = vm.CellSelected.Now()!;
            Assert.Empty(frame.Layouts);
            Assert.Empty(frame.Descriptors);
        }

        [Fact]
        public void GetCoordinates_EdgeNeighboursDifferByOneOnOneAxis()
        {
            // For every cell, each edge neighbour must differ by one on exactly one coordinate,
            // and the cell two rows down, directly below on screen, must differ by (+1, -1).
            var coordinates = CellGeometry.GetCoordinates();
            for (var cell = 0; cell < CellGeometry.CellCount; cell++)
            {
                int row = cell / CellGeometry.RowLength, column = cell % CellGeometry.RowLength;
                // Odd rows are shifted half a cell right, so their edge neighbours above and below
                // are the same column and the next one; even rows', the previous one and the same.
                var shift = row % 2;
                // For example, column 5 of an even row (shift 0) checks columns 4 and 5 of the
                // rows above and below; column 5 of an odd row checks columns 5 and 6.
                foreach (var (r, c) in new[] { (row - 1, column - 1 + shift), (row - 1, column + shift), (row + 1, column - 1 + shift), (row + 1, column + shift) })
                {
                    // Neighbours off the 40-row map are skipped, so cells on its edges check fewer
                    // than four.
                    if (r < 0 || r >= 40 || c < 0 || c >= CellGeometry.RowLength)
                    {
                        continue;
                    }

                    var neighbour = r * CellGeometry.RowLength + c;
                    var dx = Math.Abs(coordinates[cell].GetX() - coordinates[neighbour].GetX());
                    var dy = Math.Abs(coordinates[cell].GetY() - coordinates[neighbour].GetY());
                    Assert.Equal(1, dx + dy);
                }

                if (row + 2 < 40)
                {
                    var below = coordinates[cell + 2 * CellGeometry.RowLength];
                    Assert.Equal((1, -1), (below.GetX() - coordinates[cell].GetX(), below.GetY() - coordinates[cell].GetY()));
                }
            }
        }

        [Fact]
        public void GetSymbolCells_AMarkCoversTheWalkableCellsOfItsZone()
        {
            // 257's edge neighbours are 242, 243, 270 and 271; 270 is not walkable, and 256, 258
            // (same row) and 229 (two rows up) are two moves away.
            var walkable = new ushort[] { 229, 242, 243, 256, 257, 258, 271 };

            // Size 1 allows one move, so the zone is the centre plus its walkable edge neighbours,
            // returned in ascending order.
            var cells = SymbolFactory.GetSymbolCells(new CodeEntry { Cell = 257, Size = 1 }, walkable);

            Assert.Equal(new ushort[] { 242, 243, 257, 271 }, cells);
        }
    }
}
