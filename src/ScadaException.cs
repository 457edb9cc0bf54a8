namespace Scada
{
    /// <summary>
    /// The exception of the SCADA system, with a formatted message.
    /// </summary>
    public class ScadaException : Exception
    {
        public ScadaException(string message, params object[] args)
            : base(string.Format(message, args))
        {
        }
    }
}
