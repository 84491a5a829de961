using System;

namespace MapOverlay
{
    /// <summary>
    /// Where an arrow line draws its heads: Flag1 at its start, Flag2 at its end.
    /// </summary>
    [Flags]
    public enum BitFlags
    {
        Flag1 = 1,
        Flag2 = 2
    }
}
