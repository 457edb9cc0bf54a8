/*
 * Checks the lenient JsonElement-to-.NET conversion, saving and loading objects through JSON
 * files, and reading the calling assembly's embedded resources by short or full name.
 */
using System.Text.Json;
using Scada.Extension;
using Xunit;

namespace Scada.Tests;

public class JsonAndResourceTests
{
    public class Sample
    {
        public string? Name { get; set; }

        public int Port { get; set; }
    }

    private static bool Convert(string json, Type type, out object? value) =>
        JsonElementToDotNetConverter.TryConvert(JsonDocument.Parse(json).RootElement, type, out value);

    [Fact]
    public void JsonElementToDotNet_ConvertsLooseInput()
    {
        // The conversion is lenient. Array text is parsed, numeric text "1.9" is cut to 1 for int,
        // "2" reads as true, and a number becomes its text for string. Base64 text becomes bytes,
        // and both null and a number fit int?.
        Assert.True(Convert("\"[1,2]\"", typeof(int[]), out var ints));
        Assert.Equal(new[] { 1, 2 }, ints);
        Assert.True(Convert("\"1.9\"", typeof(int), out var truncated));
        Assert.Equal(1, truncated);
        Assert.True(Convert("\"2\"", typeof(bool), out var flag));
        Assert.Equal(true, flag);
        Assert.True(Convert("12", typeof(string), out var text));
        Assert.Equal("12", text);
        Assert.True(Convert("\"AQI=\"", typeof(byte[]), out var bytes));
        Assert.Equal(new byte[] { 1, 2 }, bytes);
        Assert.True(Convert("null", typeof(int?), out var none));
        Assert.Null(none);
        Assert.True(Convert("5", typeof(int?), out var five));
        Assert.Equal(5, five);
    }

    /// <summary>
    /// Each case must fail and leave a null value: null into int, 300 into byte, a negative
    /// fraction into ulong, an array with a non-number item, 0.5 into bool, a number into DateTime,
    /// and 1.5 into decimal.
    /// </summary>
    [Theory]
    [InlineData("null", typeof(int))]
    [InlineData("300", typeof(byte))]
    [InlineData("-0.5", typeof(ulong))]
    [InlineData("[1,\"x\"]", typeof(int[]))]
    [InlineData("0.5", typeof(bool))]
    [InlineData("1", typeof(DateTime))]
    [InlineData("1.5", typeof(decimal))]
    public void JsonElementToDotNet_RefusesWhatDoesNotFit(string json, Type type)
    {
        Assert.False(Convert(json, type, out var value));
        Assert.Null(value);
    }

    [Fact]
    public void JsonFileHandler_SavesAndLoads()
    {
        string path = Path.GetTempFileName();
        JsonFileHandler.SerializeToFile(new Sample { Name = "pump", Port = 502 }, path);

        var loaded = JsonFileHandler.DeserializeFromFile<Sample>(path);

        Assert.Equal("pump", loaded.Name);
        Assert.Equal(502, loaded.Port);
        File.Delete(path);
        // Once the file is deleted, loading throws FileNotFoundException rather than returning a
        // default.
        Assert.Throws<FileNotFoundException>(() => JsonFileHandler.DeserializeFromFile<Sample>(path));
    }

    [Fact]
    public void ResourceReader_ReadsCallersResources()
    {
        // The string and JSON reads accept the short name. The byte-array read is given the full
        // manifest name, and with the short name it gives null.
        Assert.Contains("\"pump\"", ResourceReader.ReadEmbeddedResourceAsString("sample.json"));
        Assert.Equal(502, ResourceReader.ReadEmbeddedResourceAsJson<Sample>("sample.json")!.Port);
        Assert.NotEmpty(ResourceReader.ReadEmbeddedResourceAsByteArray("Scada.Tests.Resources.sample.json"));
    }

    [Fact]
    public void ResourceReader_UnmatchedName_IsNotFound()
    {
        // An unmatched name makes the string read throw a plain Exception, while the JSON and
        // byte-array reads give null.
        var ex = Assert.Throws<Exception>(() => ResourceReader.ReadEmbeddedResourceAsString("nothing.txt"));
        Assert.Equal("Resource not found.", ex.Message);
        Assert.Null(ResourceReader.ReadEmbeddedResourceAsJson<Sample>("nothing.txt"));
        Assert.Null(ResourceReader.ReadEmbeddedResourceAsByteArray("sample.json"));
    }
}
