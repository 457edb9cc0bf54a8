namespace Scada.Data.Models.EventLogDomain
{
    /// <summary>
    /// Request of one page of the event log, with optional filters.
    /// </summary>
    public class QueryEventLogRequest
    {
        public int Page { get; set; }

        public int PageSize { get; set; }

        public EventType? EventType { get; set; }

        public EventLevel? EventLevel { get; set; }

        public string? EventStatus { get; set; }

        public string? Source { get; set; }

        public string? DescriptionContains { get; set; }

        public DateTime? StartTriggerTime { get; set; }

        public DateTime? EndTriggerTime { get; set; }
    }
}
