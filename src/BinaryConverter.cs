using System.Buffers.Binary;

namespace Scada
{
    /// <summary>
    /// Writes values into byte buffers.
    /// </summary>
    public static class BinaryConverter
    {
        /// <summary>
        /// Copies the array's length, as a 2-byte little-endian unsigned number, then its bytes into
        /// the buffer at index, and moves index past both.
        /// </summary>
        public static void CopyByteArray(byte[] src, byte[] buffer, ref int index)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(index), (ushort)src.Length);
            index += 2;
            src.CopyTo(buffer, index);
            index += src.Length;
        }
    }
}
