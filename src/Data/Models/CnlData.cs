using Scada.Transport;

namespace Scada.Data.Models
{
    /// <summary>
    /// Value of a channel, with the type of its payload.
    /// </summary>
    public class CnlData
    {
        public PayloadType PayloadType { get; set; }

        public Payload Payload { get; set; }
    }
}
