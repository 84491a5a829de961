namespace Ixvanex.Serialization.Enums
{
    /// <summary>
    /// Cell: ranges from the selected cell. Portal: also through the step's portals, in order.
    /// </summary>
    public enum InsightMode
    {
        Cell,
        Portal
    }
}
