/*
 * Adds CopyTobuffer to TeleCommand. It passes an empty byte array, with the caller's buffer and
 * ref index, to BinaryConverter.CopyByteArray.
 */
using Scada.Data.Models;

namespace Scada.Extension;

public static class TeleCommandExtension
{
    public static void CopyTobuffer(this TeleCommand command, byte[] buffer, ref int index)
    {
        BinaryConverter.CopyByteArray(Array.Empty<byte>(), buffer, ref index);
    }
}
