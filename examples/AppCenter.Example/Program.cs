// Calls each job of the library the way the app's window does, one job per verb.
using AppCenter.Services;

// Verbs that take one package id and map straight to an operation kind. Only the two-item verb
// case consults this table; show, icons, updates and update-all have cases of their own.
Dictionary<string, OperationKind> operations = new()
{
    ["install"] = OperationKind.Install,
    ["update"] = OperationKind.Update,
    ["uninstall"] = OperationKind.Uninstall,
    ["reinstall"] = OperationKind.Reinstall,
    ["skip"] = OperationKind.Skip,
    ["resume"] = OperationKind.Resume,
};

// The app repairs itself first, each time it starts.
LightweightPatching.Run();

// The cases are tried from top to bottom. "update --admin <id>" has three items, so the two-item
// verb case cannot catch it. Any other shape falls to usage with exit code 2.
switch (args)
{
    case ["show", var id]:
        var shown = await WingetApi.ShowAsync(id);
        if (!shown.Answered) return Unanswered();
        // The call was answered but gave no manifest, so the id did not resolve to one package;
        // this exits with 1, as an unanswered call does.
        if (shown.Value is not { } manifest) return Say($"No single package has the id {id}.", 1);
        Console.WriteLine($"{manifest.Name} {manifest.Version} [{manifest.Id}] by {manifest.Publisher}");
        Console.WriteLine($"{manifest.ShortDescription}\nHomepage: {manifest.Homepage}\nLicence: {manifest.License}");
        Console.WriteLine($"Tags: {string.Join(", ", manifest.Tags)}");
        foreach (var link in manifest.Documentation) Console.WriteLine($"{link.Label}: {link.Url}");
        foreach (var agreement in manifest.Agreements) Console.WriteLine($"{agreement.Label}: {agreement.Text} {agreement.Url}");
        return 0;

    case ["updates"]:
        var installed = await WingetApi.CheckForUpdatesAsync();
        if (!installed.Answered) return Unanswered();
        foreach (var row in installed.Value!)
            Console.WriteLine($"{row.Id}  {row.Name}  {row.Version}  {(row.IsUpdate ? $"update {row.Latest} from {row.Source}" : "up to date")}");
        return 0;

    case ["icons", var id]:
        var icons = await WingetApi.IconsAsync(id);
        if (!icons.Answered) return Unanswered();
        foreach (var icon in icons.Value!) Console.WriteLine($"{icon.Pixels}px {icon.Type} {icon.Theme}: {icon.Url}");
        return Say($"{icons.Value!.Count} icon(s)", 0);

    case ["update-all"]:
        var rows = await WingetApi.CheckForUpdatesAsync();
        if (!rows.Answered) return Unanswered();
        // Only rows flagged as updates go into the run and into the per-package report below.
        var updates = rows.Value!.Where(row => row.IsUpdate).ToList();
        // A single UpdateAll operation under the shared key covers every package, and its outcome
        // is then looked up by id.
        var all = await Run(new Operation { Key = Operation.UpdateAllKey, PackageName = "all packages", Kind = OperationKind.UpdateAll }, updates);
        foreach (var row in updates)
            Console.WriteLine($"{row.Id}: {(all.WasUpdated(row.Id) ? "updated" : all.FailureFor(row.Id))}{(all.NeedsRestart(row.Id) ? " (restart needed)" : "")}");
        return all.Failed ? 1 : 0;

    case ["update", "--admin", var id]:
        // Asks winget for the display name first, falling back to the id, then runs with AsAdmin
        // set. A failed run exits with 1.
        return (await Run(new Operation { Key = id, PackageName = await NameOf(id), Kind = OperationKind.Update, AsAdmin = true })).Failed ? 1 : 0;

    case [var verb, var id] when operations.TryGetValue(verb, out var kind):
        return (await Run(new Operation { Key = id, PackageName = await NameOf(id), Kind = kind })).Failed ? 1 : 0;

    default:
        return Say("usage: show|icons|install|update [--admin]|uninstall|reinstall|skip|resume <id>, or updates, or update-all", 2);
}

/// <summary>Runs the operation with winget, printing each new status line, then the summary.</summary>
static async Task<Operation> Run(Operation operation, IReadOnlyList<WingetInstalled>? updates = null)
{
    // Started without being awaited, so the loop below can poll Status while the run goes on.
    var running = Winget.RunAsync(operation, updates);
    var shown = string.Empty;
    while (true)
    {
        // Read before the status, so that the last status is printed once the run has ended.
        var ended = running.IsCompleted;
        // The assignment both records and prints the new status. Because shown starts empty, an
        // empty status is never printed.
        if (operation.Status != shown) Console.WriteLine(shown = operation.Status);
        if (ended) break;
        // Wakes when the run ends or after 50 ms, whichever comes first. WhenAny does not throw
        // when the run fails.
        await Task.WhenAny(running, Task.Delay(50));
    }

    // Awaiting the finished task rethrows any exception the run ended with.
    await running;
    Console.WriteLine($"{(operation.Failed ? "Failed" : "Done")}: {operation.Summary}");
    return operation;
}

/// <summary>The package's name, as its page shows it; its id where the engine has none.</summary>
static async Task<string> NameOf(string id) => (await WingetApi.ShowAsync(id)).Value?.Name ?? id;

// Prints winget's last error and exits with 1.
static int Unanswered() => Say($"winget did not answer: {WingetApi.LastError}", 1);

static int Say(string line, int code)
{
    // Printing and returning the code together lets each case exit in a single expression.
    Console.WriteLine(line);
    return code;
}
