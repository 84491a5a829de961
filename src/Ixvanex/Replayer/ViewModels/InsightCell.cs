namespace Ixvanex.Replayer.ViewModels
{
    /// <summary>
    /// A cell of the insight overlay: a range cell (no order), or the n-th portal of the way.
    /// </summary>
    public class InsightCell(int cellId, int range, int? order)
    {
        public int GetCellId() => cellId;

        public int GetRange() => range;

        public int? GetOrder() => order;
    }
}
