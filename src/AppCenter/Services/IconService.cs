using System.IO;

namespace AppCenter.Services;

/// <summary>The package icons kept on disk between starts.</summary>
internal static class IconService
{
    /// <summary>The icon cache, beside the record of start-up repairs.</summary>
    public static string CacheDirectory =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "AppCenter",
            "icons");

    /// <summary>
    /// Deletes the cached files last written before the cutoff and keeps the rest. A cache that
    /// does not exist yet has nothing to clear.
    /// </summary>
    public static void ClearCacheBefore(string directory, DateTime cutoffUtc)
    {
        if (!Directory.Exists(directory)) return;

        foreach (var file in Directory.EnumerateFiles(directory))
        {
            if (File.GetLastWriteTimeUtc(file) < cutoffUtc) File.Delete(file);
        }
    }
}
