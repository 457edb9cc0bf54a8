namespace Scada.Transport
{
    /// <summary>
    /// Type of the value that a payload holds.
    /// </summary>
    public enum PayloadType
    {
        SignedInteger,
        UnsignedInteger,
        FloatingPoint,
        Boolean,
        String,
        Struct
    }
}
