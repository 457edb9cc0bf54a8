namespace Scada.Data.Models.EventLogDomain
{
    /// <summary>
    /// Type of a logged event.
    /// </summary>
    public enum EventType
    {
        System,
        Alarm,
        Operation
    }
}
