using System.Collections.Generic;
using System.Linq;
using Replayer.Rendering;

namespace MapOverlay
{
    public static partial class SymbolFactory
    {
        /// <summary>
        /// A mark covers the walkable cells within its size of its cell.
        /// </summary>
        internal static IEnumerable<ushort> GetSymbolCells(CodeEntry code, ushort[] codes)
        {
            return codes.Where(cell => CellGeometry.Distance(code.Cell, cell) <= code.Size);
        }
    }
}
