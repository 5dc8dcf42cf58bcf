using System.IO;
using System.Text.Json;

namespace AppCenter.Services;

/// <summary>A small one-time repair that runs when the app starts.</summary>
internal sealed record Patch(string Name, Action Apply);

/// <summary>The repairs that have already run.</summary>
public sealed class PatchRecord
{
    /// <summary>Every patch that has been applied, and when.</summary>
    public Dictionary<string, DateTime> Applied { get; set; } = new(StringComparer.Ordinal);
}

/// <summary>
/// Small repairs that run <b>once, when the app starts</b>. Each patch that runs without
/// throwing is recorded under its name, so it is not run again on a later start.
/// </summary>
public static class LightweightPatching
{
    /// <summary>Where the names of the patches that have already run are kept.</summary>
    public static string RecordPath =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "AppCenter",
            "patches.json");

    /// <summary>
    /// Every patch, under the name it is recorded by on disk.
    /// </summary>
    private static readonly Patch[] Patches =
    [
        new(
            "clear-icon-cache-before-2026-10-19",
            static () =>
                IconService.ClearCacheBefore(
                    IconService.CacheDirectory,
                    new DateTime(2026, 10, 19, 9, 30, 0, DateTimeKind.Utc))),
    ];

    /// <summary>Apply every patch that has not run yet. Safe to call more than once.</summary>
    public static void Run() => Run(Patches, RecordPath);

    /// <summary>Testable core; returns the names that ran this time.</summary>
    internal static IReadOnlyList<string> Run(
        IReadOnlyList<Patch> patches,
        string recordPath
    )
    {
        // Load never throws: a missing, unreadable or malformed record comes back empty, and then
        // every patch runs again, so each patch has to tolerate being repeated.
        var record = Load(recordPath);
        var ran = new List<string>();

        foreach (var patch in patches)
        {
            // Names are matched exactly, so renaming a patch makes it run again on the next start.
            if (record.Applied.ContainsKey(patch.Name))
                continue;

            try
            {
                patch.Apply();
            }
            catch (Exception)
            {
                // Not recorded, so it is tried again on the next start. A repair that
                // will not run is not a reason to keep the app from starting.
                continue;
            }

            // Recorded only once Apply has returned, with the time in UTC.
            record.Applied[patch.Name] = DateTime.UtcNow;
            ran.Add(patch.Name);
        }

        // Nothing is written on a start where every patch had already run or every one threw.
        if (ran.Count > 0)
            Save(record, recordPath);

        return ran;
    }

    private static PatchRecord Load(string recordPath)
    {
        try
        {
            return File.Exists(recordPath)
                ? JsonSerializer.Deserialize(
                      File.ReadAllBytes(recordPath),
                      AppJsonContext.Default.PatchRecord
                  ) ?? new PatchRecord()
                : new PatchRecord();
        }
        catch (Exception)
        {
            // A damaged record is treated as empty rather than stopping the start; the cost is
            // that the patches run again.
            return new PatchRecord();
        }
    }

    private static void Save(PatchRecord record, string recordPath)
    {
        try
        {
            // Creates the AppCenter folder on first use; the combined path always has a directory
            // part.
            Directory.CreateDirectory(Path.GetDirectoryName(recordPath)!);
            File.WriteAllText(
                recordPath,
                JsonSerializer.Serialize(record, AppJsonContext.Default.PatchRecord)
            );
        }
        catch (Exception)
        {
            // The patch itself ran; the worst case is that it runs again next time.
        }
    }
}
