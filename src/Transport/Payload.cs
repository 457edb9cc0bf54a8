namespace Scada.Transport
{
    /// <summary>
    /// Holds one transported value.
    /// </summary>
    public class Payload
    {
        private readonly object? _value;

        public Payload(object? value)
        {
            _value = value;
        }

        /// <summary>
        /// Returns the value as dynamic; the caller casts it according to the payload type.
        /// </summary>
        public dynamic? AsDynamic()
        {
            return _value;
        }
    }
}
