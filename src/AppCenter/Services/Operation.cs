namespace AppCenter.Services;

/// <summary>
/// The state of one running winget operation, shared with the window that is displaying
/// it.
/// </summary>
public sealed class Operation
{
    /// <summary>The last line of output for the item in hand, shortened for display.</summary>
    public string Detail { get; private set; } = string.Empty;
    /// <summary>
    /// Package ids are compared ignoring case, so the same id in different casing is one entry in
    /// every set.
    /// </summary>
    private readonly Dictionary<string, string> _failures = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _updated = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _needRestart = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _wantAdmin = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _needReinstall = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _cannotUpdate = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The identifier of the item being worked on in a batch. Empty between items.</summary>
    public string CurrentItem { get; private set; } = string.Empty;
    private string _itemName = string.Empty;

    /// <summary>Which step of a
    /// <see cref="OperationKind.Reinstall" />: 1 while the existing installation is being removed, 2 once the
    /// new copy is being installed.</summary>
    private int _stage = 1;
    public bool IsRunning { get; private set; } = true;
    public string Summary { get; private set; } = string.Empty;

    /// <summary>The key of the run that covers every package at once.</summary>
    public const string UpdateAllKey = "*update-all*";

    /// <summary>The line a reinstall reports once the old installation has been removed and
    /// the new one is about to be installed. It is a stage change, not output, and it must
    /// not be shown as though it were one.</summary>
    public const string ReinstallMarker = "Uninstalled. Installing the new version…";

    public required string Key { get; init; }

    /// <summary>The display name of the package being acted on.</summary>
    public required string PackageName { get; init; }
    public required OperationKind Kind { get; init; }
    public bool AsAdmin { get; init; }

    /// <summary>
    /// True when the operation was started outside App Center, which the status line
    /// says while there is no output to show.
    /// </summary>
    public bool StartedElsewhere { get; init; }

    /// <summary>Where the operation is, read off the recognised milestones of its output.</summary>
    public OperationPhase Phase { get; private set; }

    public bool WantsAdmin(string id) => _wantAdmin.Contains(id);

    public bool NeedsReinstall(string id) => _needReinstall.Contains(id);

    /// <summary>Whether an update of the item failed in a way that would only fail again.</summary>
    public bool CannotUpdate(string id) => _cannotUpdate.Contains(id);

    /// <summary>Whether an update asked for the machine to be restarted, answered from
    /// what this run recorded about the item. The per-item analogue of
    /// <see cref="AnyNeedRestart" />.</summary>
    public bool NeedsRestart(string id) => _needRestart.Contains(id);

    /// <summary>Whether any update asked for the machine to be restarted.</summary>
    public bool AnyNeedRestart => _needRestart.Count > 0;

    /// <summary>The reason a package failed to update, or <see cref="string.Empty" />
    /// if it did not fail.</summary>
    public string FailureFor(string id) =>
        _failures.TryGetValue(id, out var reason) ? reason : string.Empty;

    /// <summary>Every item this run tried and failed to update.</summary>
    public IReadOnlyCollection<string> FailedItems =>
        _failures.Keys;

    /// <summary>Whether a package was updated during this run.</summary>
    public bool WasUpdated(string id) => _updated.Contains(id);

    /// <summary>Called per winget invocation. A batch calls this once per item; the
    /// detail fields are per item and are cleared here, where the last one's text would
    /// otherwise remain until the next line arrives.</summary>
    internal void BeginItem(string id, string name)
    {
        CurrentItem = id;
        _itemName = name;
        Phase = OperationPhase.Starting;
        Detail = string.Empty;
    }

    /// <summary>
    /// Called after each item of a batch: records whether it failed, and why, and
    /// whether it needs a restart, then clears <see cref="CurrentItem" />.
    /// </summary>
    internal void EndItem(string id, string reason, RestartNeed restart = RestartNeed.None,
        bool wantsAdmin = false, bool needsReinstall = false, bool cannotUpdate = false)
    {
        // An empty reason means success: the item goes into the updated set and never into the
        // failures.
        if (reason.Length > 0) _failures[id] = reason;
        else _updated.Add(id);

        // The admin, reinstall and cannot-update flags are kept only for failed items; for a
        // success they are ignored.
        if (reason.Length > 0 && wantsAdmin) _wantAdmin.Add(id);
        if (reason.Length > 0 && needsReinstall) _needReinstall.Add(id);
        if (reason.Length > 0 && cannotUpdate) _cannotUpdate.Add(id);

        // A restart need is recorded whether or not the item failed.
        if (restart == RestartNeed.ToFinish || restart == RestartNeed.Underway)
            _needRestart.Add(id);

        // With CurrentItem empty, BatchHeading falls back to "Updating all packages…" until the
        // next BeginItem.
        CurrentItem = string.Empty;
    }
    public bool Failed { get; private set; }

    /// <summary>
    /// The line that says what the operation is doing.
    /// </summary>
    public string Heading
    {
        get
        {
            return Kind switch
            {
                OperationKind.Install => $"Installing {PackageName}…",
                OperationKind.Update => AsAdmin
                    ? $"Updating {PackageName} as administrator…"
                    : $"Updating {PackageName}…",
                OperationKind.Uninstall => $"Uninstalling {PackageName}…",
                OperationKind.Reinstall => _stage == 1
                    ? $"Reinstalling {PackageName}: uninstalling the old version…"
                    : $"Reinstalling {PackageName}: installing the new version…",
                OperationKind.Skip => $"Skipping updates for {PackageName}…",
                OperationKind.Resume => $"Resuming updates for {PackageName}…",
                _ => BatchHeading,
            };
        }
    }

    private string BatchHeading => CurrentItem.Length > 0
        ? $"Updating {_itemName}…"
        : "Updating all packages…";

    /// <summary>
    /// What a single row says about its own item, rather than about the whole run.
    /// </summary>
    public string RowLabel => Phase == OperationPhase.Downloading
        ? "Downloading…"
        : Kind switch
        {
            OperationKind.Install => "Installing…",
            OperationKind.Uninstall => "Uninstalling…",
            OperationKind.Reinstall => _stage == 1 ? "Uninstalling…" : "Installing…",
            OperationKind.Skip => "Skipping…",
            OperationKind.Resume => "Resuming…",
            _ => "Updating…",
        };
    public string Status => Detail.Length > 0
        ? $"{Heading}  {Detail}"
        : StartedElsewhere ? $"{Heading}  Started outside App Center." : Heading;

    /// <summary>
    /// How far along the operation is, from 0.0 to 1.0, read off the last recognised
    /// stage of its output rather than off a count of lines. A reinstall spreads its
    /// two steps over one bar.
    /// </summary>
    public double Percent
    {
        get
        {
            var fraction = Phase switch
            {
                OperationPhase.Starting => 0.04,
                OperationPhase.Located => 0.15,
                OperationPhase.Downloading => 0.40,
                OperationPhase.Verified => 0.62,
                OperationPhase.Installing => 0.80,
                _ => 1.0,
            };
            if (Kind != OperationKind.Reinstall) return fraction;
            // Stage 1 takes the first 35% of the bar and stage 2 the rest. Downloading shows 0.40
            // × 0.35 = 0.14 in stage 1 and 0.35 + 0.40 × 0.65 = 0.61 in stage 2.
            return _stage == 1 ? fraction * 0.35 : 0.35 + fraction * 0.65;
        }
    }

    /// <summary>True while the running operation is starting, locating or installing, so
    /// the bar can pulse instead of sitting at a fraction that looks like a promise.</summary>
    public bool IsPulsing => IsRunning && Phase is OperationPhase.Starting or OperationPhase.Located
        or OperationPhase.Installing;

    internal void Report(string line)
    {
        // The one line a reinstall adds to winget's own output is a stage change. It
        // has to be consumed here rather than rendered with the rest: shown as output
        // it would sit under the status line reading "Uninstalled. Installing the new
        // version…" while the display still said it was uninstalling.
        if (Kind == OperationKind.Reinstall && line == ReinstallMarker)
        {
            // Moving to stage 2 means that resetting Phase to Starting still moves the bar
            // forward, from 0.35 at most to 0.35 + 0.04 × 0.65 = 0.376.
            _stage = 2;
            Phase = OperationPhase.Starting;
            Detail = string.Empty;
            return;
        }

        Detail = Shorten(line);
        Advance(line);
    }

    /// <summary>See <see cref="Phase" />. Only ever moves forward, because download and
    /// install output can interleave and a bar that moves backwards is the worse failure.</summary>
    private void Advance(string line)
    {
        // This compares the enum's underlying values, so OperationPhase must be declared in the
        // order the output reaches its stages.
        if (Milestone(line) is { } reached && reached > Phase) Phase = reached;
    }

    /// <summary>The stage a single line of winget or installer output announces.
    /// Everything else leaves the phase where it is.</summary>
    private static OperationPhase? Milestone(string line)
    {
        // The checks run from the latest stage to the earliest, so a line that matches several
        // markers counts as the furthest stage.
        if (Says(line, "Successfully installed") || Says(line, "Successfully uninstalled")
            || Says(line, "Successfully upgraded")) return OperationPhase.Done;
        if (Says(line, "Starting package")) return OperationPhase.Installing;
        if (Says(line, "verified installer hash")) return OperationPhase.Verified;
        if (Says(line, "Downloading")) return OperationPhase.Downloading;
        // The trailing space is part of the marker, so words that merely begin with "Found" do not
        // match.
        if (Says(line, "Found ")) return OperationPhase.Located;
        return null;
    }

    private static bool Says(string line, string marker) =>
        line.Contains(marker, StringComparison.OrdinalIgnoreCase);

    internal void Complete(WingetResult? result, string? error)
    {
        // Cleared before anything else, so the bar stops pulsing even when an error cuts the run
        // short.
        IsRunning = false;

        // An error means the invocation itself failed. The error text becomes the summary, and no
        // admin, reinstall or cannot-update flag is recorded.
        if (error is not null)
        {
            Failed = true;
            Summary = error;
            return;
        }

        // The last output line is preferred, with standard error as the fallback, and both are
        // shortened the same way.
        var message = Detail.Length > 0 ? Detail : Shorten(result?.StdErr ?? string.Empty);

        // Recorded under the operation's Key, for failures as well as successes.
        if (result is not null && (result.Restart is RestartNeed.ToFinish or RestartNeed.Underway))
            _needRestart.Add(Key);

        if (result is not null && result.Installed)
        {
            Summary = Kind switch
            {
                OperationKind.Skip =>
                    $"Updates for {PackageName} are skipped from now on. Resume them from the Skipped updates list.",
                OperationKind.Resume =>
                    $"Updates for {PackageName} are offered again.",
                _ => message.Length > 0 ? message : "Done.",
            };
            return;
        }

        Failed = true;
        // For update-all, the last output line is shown as it is; Summarise is used only when
        // there is no such line.
        if (Kind == OperationKind.UpdateAll && message.Length > 0)
        {
            Summary = message;
            return;
        }

        // Stage 1 of a reinstall is a removal, so its failure is summarised as an uninstall
        // failure.
        bool removing =
            Kind == OperationKind.Uninstall
            || (Kind == OperationKind.Reinstall && _stage == 1);
        // Without a result, -1 stands as the exit code.
        Summary = WingetErrors.Summarise(
            result?.ExitCode ?? -1,
            message,
            removing,
            result?.StdOut);

        // A reinstall that failed in its second step has already removed the old version.
        if (Kind == OperationKind.Reinstall && _stage == 2)
            Summary = "The old version was removed, but the new one did not install. "
                + Summary + " Install it again from its page.";

        // Never flagged when the run was already elevated, so elevation is not suggested a second
        // time.
        if (!AsAdmin && result is not null
            && WingetErrors.WantsAdmin(result.ExitCode, message, result.StdOut))
            _wantAdmin.Add(Key);

        if (Kind == OperationKind.Update && result is not null
            && WingetErrors.NeedsReinstall(result.ExitCode))
            _needReinstall.Add(Key);

        // Not because a different answer might unblock this, but because it would only
        // fail again.
        if (Kind == OperationKind.Update && result is not null
            && WingetErrors.CannotUpdateHere(
                   WingetErrors.Classify(result.ExitCode, message, result.StdOut)))
            _cannotUpdate.Add(Key);
    }

    /// <summary>Single-line winget output can be very long; keep the status line sane.</summary>
    private static string Shorten(string text)
    {
        // Line breaks are flattened so the status stays on one line. A 300-character line becomes
        // its first 240 characters plus "…".
        string flat = text.Replace('\n', ' ').Replace('\r', ' ').Trim();
        return flat.Length <= 240 ? flat : flat[..240] + "…";
    }
}
