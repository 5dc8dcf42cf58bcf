/*
 * Tests that LightweightPatching applies each named patch once and writes the names it applied to
 * a record file. The constructor points XDG_DATA_HOME at a new temporary directory before each
 * test, and Dispose clears the variable and deletes that directory. The tests cover three cases:
 * the built-in icon patch deleting cache files by timestamp, a patch that throws, and a record
 * file that cannot be read.
 */
using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class PatchingTests : IDisposable
{
    readonly string _home = Directory.CreateTempSubdirectory().FullName;

    public PatchingTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Directory.Delete(_home, true);
    }

    /// <summary>
    /// Writes a file into the icon cache with a chosen UTC write time, so a test can place it on
    /// either side of the icon patch's cut-off.
    /// </summary>
    string Icon(string name, DateTime written)
    {
        Directory.CreateDirectory(IconService.CacheDirectory);
        var path = Path.Combine(IconService.CacheDirectory, name);
        File.WriteAllText(path, "icon");
        File.SetLastWriteTimeUtc(path, written);
        return path;
    }

    [Fact]
    public void RunsTheIconPatchOnceAndRecordsIt()
    {
        // The two write times are two minutes apart, and the test expects the cut-off to fall
        // between them.
        var old = Icon("old.png", new DateTime(2026, 10, 19, 9, 29, 0, DateTimeKind.Utc));
        var fresh = Icon("new.png", new DateTime(2026, 10, 19, 9, 31, 0, DateTimeKind.Utc));

        LightweightPatching.Run();

        Assert.False(File.Exists(old));
        Assert.True(File.Exists(fresh));
        Assert.Contains("clear-icon-cache-before-2026-10-19", File.ReadAllText(LightweightPatching.RecordPath));

        // This file is older than the cut-off, yet it survives the second run because the patch is
        // already in the record.
        var again = Icon("again.png", new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        LightweightPatching.Run();
        Assert.True(File.Exists(again));
    }

    [Fact]
    public void AMissingCacheIsNothingToClear()
    {
        // No cache directory exists here, but the patch still counts as applied and gets recorded.
        LightweightPatching.Run();
        Assert.True(File.Exists(LightweightPatching.RecordPath));
    }

    [Fact]
    public void AThrowingPatchIsNotRecordedAndRunsAgain()
    {
        var record = Path.Combine(_home, "patches.json");
        int tries = 0, runs = 0;
        // The first patch throws every time and counts its attempts in tries, while the second
        // counts its runs.
        Patch[] patches = [new("throws", () => throw new IOException($"try {++tries}")), new("counts", () => runs++)];

        // Run returns only the names it applied on that call, so the throwing patch is left out of
        // the record.
        Assert.Equal(["counts"], LightweightPatching.Run(patches, record));
        Assert.Empty(LightweightPatching.Run(patches, record));
        // Two attempts against one run: the throwing patch is retried, and the recorded one is
        // not.
        Assert.Equal((2, 1), (tries, runs));
    }

    [Fact]
    public void ADamagedRecordRunsThePatchesAgain()
    {
        var record = Path.Combine(_home, "patches.json");
        Patch[] patches = [new("once", () => { })];
        LightweightPatching.Run(patches, record);

        // Truncated JSON is read as having no record, so the patch is applied again.
        File.WriteAllText(record, "{ \"Applied\": [ broken");

        Assert.Equal(["once"], LightweightPatching.Run(patches, record));
    }
}
