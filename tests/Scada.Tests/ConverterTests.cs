/*
 * Checks the lenient System.Text.Json converters. Arrays may arrive as JSON arrays, as array text
 * or as comma lists; booleans are read from words and numbers; enums are read from numbers,
 * EnumMember values or names. A DateTime converter writes in a given time zone and reads back to
 * UTC. Each converter sits in its own options object, so each test exercises one converter alone.
 */
using System.Runtime.Serialization;
using System.Text.Json;
using Scada.Extension.Converters;
using Xunit;

namespace Scada.Tests;

public class ConverterTests
{
    public enum Valve
    {
        Closed = 0,
        /// <summary>
        /// EnumMember gives HalfOpen the JSON text "half-open", which the enum converter reads.
        /// Writing still produces the member name, "HalfOpen".
        /// </summary>
        [EnumMember(Value = "half-open")]
        HalfOpen = 1,
        Open = 2
    }

    private static readonly JsonSerializerOptions ArrayOptions = new() { Converters = { new FlexibleArrayJsonConverterFactory() } };
    private static readonly JsonSerializerOptions BoolOptions = new() { Converters = { new FlexibleBoolJsonConverter() } };
    private static readonly JsonSerializerOptions EnumOptions = new() { Converters = { new FlexibleEnumJsonConverterFactory() } };

    [Fact]
    public void FlexibleArray_ReadsArraysArrayTextAndCommaLists()
    {
        Assert.Equal([1, 2], JsonSerializer.Deserialize<int[]>("[1,2]", ArrayOptions));
        Assert.Equal([1, 2], JsonSerializer.Deserialize<int[]>("\"[1,2]\"", ArrayOptions));
        // A quoted comma list is split and each item trimmed, so " 1, 2 " gives [1, 2]. Blank text
        // gives an empty array, while an item that is not a number, as in "1,x", throws
        // JsonException.
        Assert.Equal([1, 2], JsonSerializer.Deserialize<int[]>("\" 1, 2 \"", ArrayOptions));
        Assert.Empty(JsonSerializer.Deserialize<string[]>("\"  \"", ArrayOptions)!);
        Assert.Equal("[\"a\",\"b\"]", JsonSerializer.Serialize(new[] { "a", "b" }, ArrayOptions));
    }

    [Fact]
    public void FlexibleArray_BadInput_ThrowsJsonException()
    {
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<int[]>("\"1,x\"", ArrayOptions));
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<int[]>("{}", ArrayOptions));
    }

    /// <summary>
    /// Quoted text is trimmed before matching, so " YES " reads true. JSON null and empty text read
    /// as false. The number 2 reads true and -1 reads false.
    /// </summary>
    [Theory]
    [InlineData("true", true)]
    [InlineData("null", false)]
    [InlineData("\" YES \"", true)]
    [InlineData("\"否\"", false)]
    [InlineData("\"\"", false)]
    [InlineData("2", true)]
    [InlineData("-1", false)]
    public void FlexibleBool_ReadsLenientValues(string json, bool expected)
    {
        Assert.Equal(expected, JsonSerializer.Deserialize<bool>(json, BoolOptions));
    }

    [Fact]
    public void FlexibleBool_UnknownText_Throws_AndWritesPlainBoolean()
    {
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<bool>("\"maybe\"", BoolOptions));
        Assert.Equal("true", JsonSerializer.Serialize(true, BoolOptions));
    }

    /// <summary>
    /// Numbers match an enum member by value. Quoted text matches an EnumMember value or a name
    /// with case ignored, as "OPEN" does, and quoted digits are read as a number, so "0" gives
    /// Closed.
    /// </summary>
    [Theory]
    [InlineData("2", Valve.Open)]
    [InlineData("\"half-open\"", Valve.HalfOpen)]
    [InlineData("\"OPEN\"", Valve.Open)]
    [InlineData("\"0\"", Valve.Closed)]
    public void FlexibleEnum_ReadsNumbersMembersAndNames(string json, Valve expected)
    {
        Assert.Equal(expected, JsonSerializer.Deserialize<Valve>(json, EnumOptions));
    }

    [Fact]
    public void FlexibleEnum_UnknownValues_Throw_AndWritesName()
    {
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<Valve>("7", EnumOptions));
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<Valve>("\"ajar\"", EnumOptions));
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<Valve>("true", EnumOptions));
        Assert.Equal("\"HalfOpen\"", JsonSerializer.Serialize(Valve.HalfOpen, EnumOptions));
        // A flags value with two bits set is written and then read back to the same combination.
        var flags = FileAttributes.ReadOnly | FileAttributes.Hidden;
        Assert.Equal(flags, JsonSerializer.Deserialize<FileAttributes>(JsonSerializer.Serialize(flags, EnumOptions), EnumOptions));
    }

    [Fact]
    public void LocalDateTime_WritesInTimeZone_ReadsToUtc()
    {
        // Asia/Shanghai is UTC+8, so 12:00 UTC is written as 20:00 in "yyyy-MM-dd HH:mm:ss" form.
        // A time of Unspecified kind is written the same way as a UTC time.
        var options = new JsonSerializerOptions { Converters = { new LocalDateTimeConverter(timeZoneId: "Asia/Shanghai") } };
        var utc = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        Assert.Equal("\"2024-03-01 20:00:00\"", JsonSerializer.Serialize(utc, options));
        Assert.Equal("\"2024-03-01 20:00:00\"", JsonSerializer.Serialize(DateTime.SpecifyKind(utc, DateTimeKind.Unspecified), options));

        // Text with an offset is converted to UTC, and text without an offset is read as
        // Asia/Shanghai time. Empty text gives default(DateTime).
        var read = JsonSerializer.Deserialize<DateTime>("\"2024-03-01T20:00:00+08:00\"", options);
        Assert.Equal(DateTimeKind.Utc, read.Kind);
        Assert.Equal(utc, read);
        Assert.Equal(utc, JsonSerializer.Deserialize<DateTime>("\"2024-03-01 20:00:00\"", options));
        Assert.Equal(default, JsonSerializer.Deserialize<DateTime>("\"\"", options));
    }
}
