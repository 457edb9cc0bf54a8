/*
 * Checks the general helpers: a concurrent set, UTC-based calendar arithmetic in a fixed-offset
 * time zone, a temp-folder helper, enum display text, and a loader that finds implementations of
 * an interface. The loader searches the app domain or the DLL files of a folder. The probe types
 * give it one concrete class, one abstract class and one derived interface, and only the concrete
 * class is expected to be found.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Scada.Extension;
using Xunit;

namespace Scada.Tests;

public interface IProbeModule { }

public class ProbeModule : IProbeModule { }

public abstract class AbstractProbeModule : IProbeModule { }

public interface IDerivedProbeModule : IProbeModule { }

public class HelperTests
{
    /// <summary>
    /// Each member drops one more attribute, which shows the order the display sources are tried
    /// in. Display name comes first, then the EnumMember value, then Scada's Description, then
    /// System.ComponentModel's Description, and finally the member name.
    /// </summary>
    public enum Shown
    {
        [Display(Name = "display")]
        [EnumMember(Value = "member")]
        [Scada.ComponentModel.Description("own")]
        [System.ComponentModel.Description("system")]
        AllFour,
        [EnumMember(Value = "member")]
        [Scada.ComponentModel.Description("own")]
        [System.ComponentModel.Description("system")]
        FromMember,
        [Scada.ComponentModel.Description("own")]
        [System.ComponentModel.Description("system")]
        FromOwn,
        [System.ComponentModel.Description("system")]
        FromSystem,
        Plain,
        Overridden
    }

    [Fact]
    public void ConcurrentHashSet_KeepsOneOfEach()
    {
        var set = new ConcurrentHashSet<string>();

        Assert.True(set.IsEmpty);
        Assert.True(set.Add("a"));
        Assert.False(set.Add("a"));
        Assert.True(set.Add("b"));
        Assert.Equal(["a", "b"], set.OrderBy(x => x));
        Assert.True(set.Remove("a"));
        Assert.False(set.Remove("a"));
        Assert.Equal(["b"], set);
    }

    [Fact]
    public void DateTimeExt_StartsAndAddsInLocalTime()
    {
        // 20:00 UTC is 04:00 on 2 March at UTC+8, so that local day starts at 16:00 UTC on 1
        // March. The local month and year start at 00:00 on 1 March and on 1 January, which are
        // 16:00 UTC on the day before each.
        var utc = new DateTime(2024, 3, 1, 20, 0, 0, DateTimeKind.Utc);

        Assert.Equal(new DateTime(2024, 3, 1, 16, 0, 0, DateTimeKind.Utc), utc.GetTimeZoneDayStartUtc(8));
        Assert.Equal(new DateTime(2024, 2, 29, 16, 0, 0, DateTimeKind.Utc), utc.GetTimeZoneMonthStartUtc(8));
        Assert.Equal(new DateTime(2023, 12, 31, 16, 0, 0, DateTimeKind.Utc), utc.GetTimeZoneYearStartUtc(8));

        // Local Jan 31 08:00 plus a month clamps to local Feb 29.
        var jan31 = new DateTime(2024, 1, 31, 0, 0, 0, DateTimeKind.Utc);
        Assert.Equal(new DateTime(2024, 2, 29, 0, 0, 0, DateTimeKind.Utc), jan31.AddMonthsByTimeZone(8, 1));
        // Adding a year to local 29 Feb 08:00 lands on 28 Feb 2025, because 2025 has no 29 Feb.
        Assert.Equal(new DateTime(2025, 2, 28, 0, 0, 0, DateTimeKind.Utc),
            new DateTime(2024, 2, 29, 0, 0, 0, DateTimeKind.Utc).AddYearsByTimeZone(8, 1));
    }

    [Fact]
    public void DateTimeExt_NonUtcTime_IsRefused()
    {
        var local = new DateTime(2024, 3, 1, 20, 0, 0, DateTimeKind.Local);

        // Only UTC input is accepted: both Local and Unspecified times throw ArgumentException.
        Assert.Throws<ArgumentException>(() => local.GetTimeZoneDayStartUtc(8));
        Assert.Throws<ArgumentException>(() => local.SpecifyKindAs(DateTimeKind.Unspecified).AddMonthsByTimeZone(8, 1));
    }

    [Fact]
    public void DirectoryHelper_CreatesThenEmptiesFolder()
    {
        string name = "temp-" + Guid.NewGuid().ToString("N");
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        // The folder is created under the app base directory. A second call empties it, removing
        // nested folders as well as files, and keeps the folder itself.
        DirectoryHelper.CreateOrClearTempFolder(name);
        Assert.True(Directory.Exists(path));

        File.WriteAllText(Path.Combine(path, "a.txt"), "a");
        Directory.CreateDirectory(Path.Combine(path, "sub", "deeper"));
        DirectoryHelper.CreateOrClearTempFolder(name);

        Assert.Empty(Directory.EnumerateFileSystemEntries(path));
        Directory.Delete(path);
    }

    [Fact]
    public void EnumHelper_FollowsAttributeOrder()
    {
        Assert.Equal("display", EnumHelper.GetDisplayString(Shown.AllFour));
        Assert.Equal("member", EnumHelper.GetDisplayString(Shown.FromMember));
        Assert.Equal("own", EnumHelper.GetDisplayString(Shown.FromOwn));
        Assert.Equal("system", EnumHelper.GetDisplayString(Shown.FromSystem));
        Assert.Equal("Plain", EnumHelper.GetDisplayString(Shown.Plain));
        Assert.Equal("42", EnumHelper.GetDisplayString((Shown)42));
    }

    [Fact]
    public void EnumHelper_SetDisplayString_Overrides()
    {
        // The override also shows up in GetPairs, where Overridden, the last member, comes last.
        EnumHelper.SetDisplayString(Shown.Overridden, "custom");

        Assert.Equal("custom", EnumHelper.GetDisplayString(Shown.Overridden));
        Assert.Equal((Shown.Overridden, "custom"), EnumHelper.GetPairs<Shown>().Last());
    }

    [Fact]
    public void InterfaceModuleLoader_FindsConcreteClassesOnly()
    {
        var found = new List<Type>();
        // Scanning the app domain twice still yields ProbeModule only once. Abstract classes and
        // derived interfaces are passed over.
        InterfaceModuleLoader<IProbeModule>.Create().LoadFromAppDomain().LoadFromAppDomain().ForEach(found.Add);

        Assert.Equal([typeof(ProbeModule)], found);
    }

    [Fact]
    public void InterfaceModuleLoader_ScansFolderAndSkipsBadFiles()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // A file that is not an assembly and a folder that does not exist are both skipped without
        // throwing. The copied test assembly yields ProbeModule.
        File.WriteAllText(Path.Combine(dir, "Broken.dll"), "not an assembly");
        File.Copy(typeof(ProbeModule).Assembly.Location, Path.Combine(dir, "Probe.dll"));

        var found = new List<Type>();
        InterfaceModuleLoader<IProbeModule>.Create()
            .LoadModuleTypes(Path.Combine(dir, "missing"), "*.dll")
            .LoadModuleTypes(dir, "*.dll")
            .ForEach(found.Add);

        Assert.Equal(["ProbeModule"], found.Select(t => t.Name));
        Directory.Delete(dir, true);
    }
}
