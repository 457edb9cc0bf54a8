/*
 * Checks the CnlData extension methods: reading a channel value as a number or as text according
 * to its PayloadType, getting the raw value together with its type, printing values in a short
 * form, and writing a TeleCommand into a byte buffer. Each case builds its CnlData through Cnl,
 * which pairs a payload type with a boxed Payload.
 */
using Scada.Data.Models;
using Scada.Extension;
using Scada.Transport;
using Xunit;

namespace Scada.Tests;

public class ChannelTests
{
    private static CnlData Cnl(PayloadType type, object value) => new() { PayloadType = type, Payload = new Payload(value) };

    /// <summary>
    /// Every numeric payload type gives a double, and Boolean maps true to 1.0 and false to 0.0.
    /// Each value is boxed as the type its payload type names: long for signed and ulong for
    /// unsigned.
    /// </summary>
    [Theory]
    [InlineData(PayloadType.SignedInteger, -5L, -5.0)]
    [InlineData(PayloadType.UnsignedInteger, 7UL, 7.0)]
    [InlineData(PayloadType.FloatingPoint, 1.5, 1.5)]
    [InlineData(PayloadType.Boolean, true, 1.0)]
    [InlineData(PayloadType.Boolean, false, 0.0)]
    public void TryGetNumber_NumericTypes_Succeed(PayloadType type, object value, double expected)
    {
        Assert.True(Cnl(type, value).TryGetNumber(out double number));
        Assert.Equal(expected, number);
    }

    [Fact]
    public void TryGetNumber_String_Fails()
    {
        // A String payload is not parsed even when it holds digits, so "12" fails and number is
        // left at 0.
        Assert.False(Cnl(PayloadType.String, "12").TryGetNumber(out double number));
        Assert.Equal(0, number);
    }

    [Fact]
    public void TryGetString_StringAndStruct_Succeed_NumberFails()
    {
        Assert.True(Cnl(PayloadType.String, "open").TryGetString(out string str));
        Assert.Equal("open", str);
        // Struct payloads also count as text, and Version(1, 2) is expected as "1.2". A failed
        // TryGetString leaves an empty string rather than null.
        Assert.True(Cnl(PayloadType.Struct, new Version(1, 2)).TryGetString(out str));
        Assert.Equal("1.2", str);
        Assert.False(Cnl(PayloadType.SignedInteger, 3L).TryGetString(out str));
        Assert.Equal("", str);
    }

    [Fact]
    public void Get_ReportsPayloadType()
    {
        object? value = Cnl(PayloadType.FloatingPoint, 2.5).Get(out PayloadType type);

        Assert.Equal(PayloadType.FloatingPoint, type);
        Assert.Equal(2.5, value);
    }

    [Fact]
    public void Print_JoinsListsAndCutsLongText()
    {
        Assert.Equal("1, 2, 3", CnlDataExtension.Print(new List<int> { 1, 2, 3 }));
        Assert.Equal(new string('a', 30), CnlDataExtension.Print(new string('a', 30)));
        // Text of up to 30 characters prints whole. At 31 characters it is cut to its first 20
        // plus "...", so the output is 23 characters long.
        Assert.Equal(new string('a', 20) + "...", CnlDataExtension.Print(new string('a', 31)));
        Assert.Equal("", CnlDataExtension.Print(null!));
    }

    [Fact]
    public void CopyTobuffer_WritesZeroLengthAtIndex()
    {
        var buffer = Enumerable.Repeat((byte)0xFF, 8).ToArray();
        int index = 3;

        // TeleCommand has no members, so only a 2-byte zero length is written. Index 3 moves to 5,
        // bytes 3 and 4 become 0, and the 0xFF bytes around them stay.
        new TeleCommand().CopyTobuffer(buffer, ref index);

        Assert.Equal(5, index);
        Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0xFF }, buffer);
    }
}
