using System;
using System.Linq;
using System.Windows;

namespace Replayer.Rendering
{
    /// <summary>
    /// The map has 560 cells, 14 a row and 40 rows; odd rows are shifted half a cell to the right,
    /// and each row starts half a cell's height below the one before.
    /// </summary>
    public static class CellGeometry
    {
        public const int RowLength = 14;
        public const int CellCount = 560;

        private static readonly CellCoordinate[] Coordinates = Enumerable.Range(0, CellCount).Select(cell =>
        {
            int row = cell / RowLength, column = cell % RowLength;
            return new CellCoordinate(column + (row + 1) / 2, column - row / 2);
        }).ToArray();

        /// <summary>
        /// The top-left corner of the cell's w×h box.
        /// </summary>
        public static Point CellToPoint(int cell, int w, int h)
        {
            int row = cell / RowLength, column = cell % RowLength;
            return new Point(column * w + (row % 2) * w / 2.0, row * h / 2.0);
        }

        public static Point GetPositionCenter(int cell, int w, int h) => CellToPoint(cell, w, h);

        /// <summary>
        /// Each cell's coordinates by id: edge neighbours differ by one on one axis.
        /// </summary>
        public static CellCoordinate[] GetCoordinates() => Coordinates;

        /// <summary>
        /// The number of moves from one cell to the other.
        /// </summary>
        public static int Distance(int from, int to)
        {
            CellCoordinate a = Coordinates[from], b = Coordinates[to];
            return Math.Abs(a.GetX() - b.GetX()) + Math.Abs(a.GetY() - b.GetY());
        }
    }

    public readonly struct CellCoordinate(int x, int y)
    {
        public int GetX() => x;
        public int GetY() => y;
    }
}
