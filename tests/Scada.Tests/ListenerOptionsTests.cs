/*
 * Checks that ListenerOptions reads Port, Timeout and SecretKey from the child elements of an XML
 * element and writes them back with SaveToXml. Key is 64 hex digits for the bytes 0 to 31, so a
 * valid key is 32 bytes long.
 */
using System.Xml;
using Scada.Server;
using Xunit;

namespace Scada.Tests;

public class ListenerOptionsTests
{
    private static readonly string Key = string.Concat(Enumerable.Range(0, 32).Select(i => i.ToString("X2")));

    private static XmlElement Xml(string inner)
    {
        var doc = new XmlDocument();
        doc.LoadXml($"<ListenerOptions>{inner}</ListenerOptions>");
        return doc.DocumentElement!;
    }

    [Fact]
    public void LoadFromXml_ReadsPortTimeoutAndKey()
    {
        var options = new ListenerOptions();
        options.LoadFromXml(Xml($"<Port>10002</Port><Timeout>5000</Timeout><SecretKey>{Key}</SecretKey>"));

        Assert.Equal(10002, options.Port);
        Assert.Equal(5000, options.Timeout);
        Assert.Equal(Enumerable.Range(0, 32).Select(i => (byte)i), options.SecretKey);
    }

    [Fact]
    public void LoadFromXml_AbsentChildrenKeepDefaults_AbsentOrEmptyKeyIsNull()
    {
        // Absent Port and Timeout elements leave the defaults of 10000. An absent or empty
        // SecretKey replaces a key that was set before with null.
        var options = new ListenerOptions { SecretKey = new byte[32] };
        options.LoadFromXml(Xml(""));
        Assert.Equal(10000, options.Port);
        Assert.Equal(10000, options.Timeout);
        Assert.Null(options.SecretKey);

        options.SecretKey = new byte[32];
        options.LoadFromXml(Xml("<SecretKey></SecretKey>"));
        Assert.Null(options.SecretKey);
    }

    [Fact]
    public void LoadFromXml_BadKey_IsRefused()
    {
        // A key of valid hex but only 4 bytes gives ScadaException with the InvalidParamVal
        // phrase. 64 non-hex characters, or a Port that is not a number, throw FormatException
        // instead.
        var ex = Assert.Throws<ScadaException>(() => new ListenerOptions().LoadFromXml(Xml("<SecretKey>00112233</SecretKey>")));
        Assert.Equal("Invalid value of parameter SecretKey.", ex.Message);

        Assert.Throws<FormatException>(() => new ListenerOptions().LoadFromXml(Xml($"<SecretKey>{new string('Z', 64)}</SecretKey>")));
        Assert.Throws<FormatException>(() => new ListenerOptions().LoadFromXml(Xml("<Port>ten</Port>")));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SaveThenLoad_GivesSameOptions(bool withKey)
    {
        // With or without a key, saving into an empty element and loading it back gives the same
        // Port, Timeout and key.
        var saved = new ListenerOptions { Port = 12000, Timeout = 3000, SecretKey = withKey ? Convert.FromHexString(Key) : null };
        var elem = Xml("");
        saved.SaveToXml(elem);

        var loaded = new ListenerOptions();
        loaded.LoadFromXml(elem);

        Assert.Equal(12000, loaded.Port);
        Assert.Equal(3000, loaded.Timeout);
        Assert.Equal(saved.SecretKey, loaded.SecretKey);
    }
}
