namespace Scada.Data.Dto.DataQuery
{
    /// <summary>
    /// Query mode of a calculation query.
    /// </summary>
    public enum QueryMode
    {
        Range,
        Recent
    }
}
