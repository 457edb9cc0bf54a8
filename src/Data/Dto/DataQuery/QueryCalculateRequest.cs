namespace Scada.Data.Dto.DataQuery
{
    /// <summary>
    /// Request of calculated channel values, over a time range or a recent period.
    /// </summary>
    public class QueryCalculateRequest
    {
        /// <summary>
        /// Channel codes with a calculation suffix, such as "101.MAX".
        /// </summary>
        public string[]? Cnls { get; set; }

        public QueryMode Mode { get; set; }

        public DateTime? TimeStart { get; set; }

        public DateTime? TimeEnd { get; set; }

        /// <summary>
        /// Recent period, in seconds.
        /// </summary>
        public int? Duration { get; set; }
    }
}
