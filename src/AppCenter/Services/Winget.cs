using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace AppCenter.Services;

internal sealed record WingetIcon(string? Url, WingetIconType Type, int Pixels, WingetIconTheme Theme);

/// <summary>
/// Answered keeps "replied with a default or empty value" apart from "no reply".
/// </summary>
internal readonly record struct Answer<T>(bool Answered, T? Value)
{
    /// <summary>
    /// Shared default meaning no reply; Value is default and carries no meaning here.
    /// </summary>
    public static readonly Answer<T> Unanswered = new(false, default);
    public static Answer<T> Of(T value) => new(true, value);
}

/// <summary>
/// Runs winget for an <see cref="Operation" /> from start to end, handing its output to the
/// operation as it arrives.
/// </summary>
internal static class Winget
{
    /// <summary>winget's code for an update of several packages in which some failed.</summary>
    const int BatchFailed = -1978335188;

    static readonly string[] Quietly = ["--exact", "--silent", "--accept-package-agreements", "--accept-source-agreements", "--disable-interactivity"];

    /// <summary>
    /// Runs the operation to its end. For update-all, <paramref name="updates" /> are the packages
    /// to update: the upgradable rows of <see cref="WingetApi.CheckForUpdatesAsync" />.
    /// </summary>
    public static async Task RunAsync(Operation operation, IReadOnlyList<WingetInstalled>? updates = null)
    {
        try
        {
            if (operation.Key == Operation.UpdateAllKey)
            {
                await UpdateAllAsync(operation, updates ?? []);
                return;
            }

            operation.Complete(operation.Kind == OperationKind.Reinstall
                ? await ReinstallAsync(operation)
                : await StartAsync(operation, Arguments(operation.Kind, operation.Key)), null);
        }
        catch (Win32Exception failure)
        {
            operation.Complete(null, $"winget could not be started: {failure.Message}");
        }
    }

    /// <summary>A failed removal ends the run there, before anything is installed.</summary>
    static async Task<WingetResult> ReinstallAsync(Operation operation)
    {
        var removed = await StartAsync(operation, Arguments(OperationKind.Uninstall, operation.Key));
        if (!removed.Installed) return removed;

        operation.Report(Operation.ReinstallMarker);
        return await StartAsync(operation, Arguments(OperationKind.Install, operation.Key));
    }

    /// <summary>One winget run a package, each recorded on its own; the run fails if any did.</summary>
    static async Task UpdateAllAsync(Operation operation, IReadOnlyList<WingetInstalled> updates)
    {
        var failed = false;
        foreach (var package in updates)
        {
            operation.BeginItem(package.Id, package.Name);
            var result = await StartAsync(operation, Arguments(OperationKind.Update, package.Id));
            var message = operation.Detail.Length > 0 ? operation.Detail : result.StdErr.Trim();
            var reason = result.Installed ? string.Empty : WingetErrors.Summarise(result.ExitCode, message, false, result.StdOut);

            operation.EndItem(package.Id, reason, result.Restart,
                !operation.AsAdmin && WingetErrors.WantsAdmin(result.ExitCode, message, result.StdOut),
                WingetErrors.NeedsReinstall(result.ExitCode),
                WingetErrors.CannotUpdateHere(WingetErrors.Classify(result.ExitCode, message, result.StdOut)));
            failed |= reason.Length > 0;
        }

        operation.Complete(new WingetResult(failed ? BatchFailed : 0, string.Empty, string.Empty), null);
    }

    static string[] Arguments(OperationKind kind, string id) => kind switch
    {
        OperationKind.Install => ["install", "--id", id, .. Quietly],
        OperationKind.Uninstall => ["uninstall", "--id", id, "--exact", "--silent", "--disable-interactivity"],
        OperationKind.Skip => ["pin", "add", "--id", id, "--exact"],
        OperationKind.Resume => ["pin", "remove", "--id", id, "--exact"],
        _ => ["upgrade", "--id", id, .. Quietly],
    };

    /// <summary>
    /// Runs winget once, handing each line of its output to the operation. As administrator it
    /// starts elevated through the shell, which leaves no output to read, only the exit code.
    /// </summary>
    static async Task<WingetResult> StartAsync(Operation operation, string[] arguments)
    {
        var start = new ProcessStartInfo("winget", arguments)
        {
            UseShellExecute = operation.AsAdmin,
            Verb = operation.AsAdmin ? "runas" : string.Empty,
            RedirectStandardOutput = !operation.AsAdmin,
            RedirectStandardError = !operation.AsAdmin,
            CreateNoWindow = true,
        };
        using var process = Process.Start(start)!;
        if (operation.AsAdmin)
        {
            await process.WaitForExitAsync();
            return new WingetResult(process.ExitCode, string.Empty, string.Empty);
        }

        var errors = process.StandardError.ReadToEndAsync();
        var output = new StringBuilder();
        while (await process.StandardOutput.ReadLineAsync() is { } line)
        {
            output.AppendLine(line);
            operation.Report(line);
        }

        await process.WaitForExitAsync();
        return new WingetResult(process.ExitCode, output.ToString(), await errors);
    }
}
