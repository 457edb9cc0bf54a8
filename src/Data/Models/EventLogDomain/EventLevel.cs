namespace Scada.Data.Models.EventLogDomain
{
    /// <summary>
    /// Severity of a logged event.
    /// </summary>
    public enum EventLevel
    {
        Info,
        Warning,
        Error
    }
}
