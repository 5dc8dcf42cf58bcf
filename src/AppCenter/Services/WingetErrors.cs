/*
 * Turns a winget exit code, its message and its captured output into one WingetFailure kind, then
 * into a user sentence or a yes/no answer. Classify is the single path: it consults the code table
 * first and the case-insensitive text list only when the code is not in the table. Summarise and
 * WantsAdmin both classify through it, so they agree for the same inputs. NeedsReinstall reads the
 * code table alone, so a failure recognised only by its text never asks for a reinstall.
 * CannotUpdateHere takes a kind that has already been classified.
 */
namespace AppCenter.Services;

/// <summary>The kinds of failure that winget and the installers it runs report.</summary>
internal enum WingetFailure
{
    /// <summary>
    /// The default value, so GetValueOrDefault yields it for any code not in the table. Summarise
    /// falls back to the message, or to the hex code, for it.
    /// </summary>
    Unknown,
    NoInstaller,
    HashMismatch,
    NotFound,
    /// <summary>
    /// The only kind that WantsAdmin answers yes to. Four codes lead here, and three texts.
    /// </summary>
    NeedsAdmin,
    /// <summary>
    /// One of the kinds that CannotUpdateHere treats as certain to fail again; two texts lead here
    /// as well as the code.
    /// </summary>
    NoUpdate,
    SomeFailed,
    /// <summary>
    /// Two codes lead here. The sentence names the action, e.g. "Your organisation's policy blocks
    /// this uninstall." when removing.
    /// </summary>
    BlockedByPolicy,
    AgreementsDeclined,
    NotNewer,
    VersionUnknown,
    /// <summary>
    /// Kept apart from NeedsAdmin: WantsAdmin answers no, and the sentence says the installer
    /// cannot act as administrator.
    /// </summary>
    AdminContext,
    AlreadyInstalled,
    /// <summary>
    /// PinExists and NoPin come from a pin that was added or removed, and each has a text of its
    /// own. Pinned tells the user to resume updates and makes CannotUpdateHere true.
    /// </summary>
    PinExists,
    NoPin,
    Pinned,
    /// <summary>
    /// With CannotUpgrade, the only kinds for which NeedsReinstall is true, and only when reached
    /// by exit code.
    /// </summary>
    TechnologyDiffers,
    AppRunning,
    InstallInProgress,
    /// <summary>
    /// Reached by two codes, 0x8A150103 and 0x8A150111.
    /// </summary>
    FileInUse,
    DependencyMissing,
    DiskFull,
    OutOfMemory,
    NoNetwork,
    ContactSupport,
    /// <summary>
    /// The three restart kinds get sentences that name the action, e.g. "Restart the PC to finish
    /// the install."
    /// </summary>
    RestartToFinish,
    RestartToRetry,
    Restarting,
    /// <summary>
    /// Reached by 0x8A15010C and by installer code 1602.
    /// </summary>
    Cancelled,
    OtherVersionInstalled,
    HigherVersionInstalled,
    DependenciesFailed,
    NotSupported,
    CannotUpgrade,
    /// <summary>
    /// Reached only by 1603. 0x8A150108 maps to ContactSupport instead and gets its own sentence.
    /// </summary>
    InstallerFailed,
}

/// <summary>
/// Reads winget's exit codes and texts: what failed, in a plain sentence, and what the failure
/// asks of the user.
/// </summary>
internal static class WingetErrors
{
    /// <summary>winget's own codes and the installer codes it passes on, by kind.</summary>
    static readonly Dictionary<int, WingetFailure> Codes = new()
    {
        [unchecked((int) 0x8A150010)] = WingetFailure.NoInstaller,
        [unchecked((int) 0x8A150011)] = WingetFailure.HashMismatch,
        [unchecked((int) 0x8A150014)] = WingetFailure.NotFound,
        [unchecked((int) 0x8A150019)] = WingetFailure.NeedsAdmin,
        [unchecked((int) 0x8A15002B)] = WingetFailure.NoUpdate,
        [unchecked((int) 0x8A15002C)] = WingetFailure.SomeFailed,
        [unchecked((int) 0x8A15003A)] = WingetFailure.BlockedByPolicy,
        [unchecked((int) 0x8A150041)] = WingetFailure.AgreementsDeclined,
        [unchecked((int) 0x8A15004F)] = WingetFailure.NotNewer,
        [unchecked((int) 0x8A150050)] = WingetFailure.VersionUnknown,
        [unchecked((int) 0x8A150056)] = WingetFailure.AdminContext,
        [unchecked((int) 0x8A150061)] = WingetFailure.AlreadyInstalled,
        [unchecked((int) 0x8A150062)] = WingetFailure.PinExists,
        [unchecked((int) 0x8A150063)] = WingetFailure.NoPin,
        [unchecked((int) 0x8A150068)] = WingetFailure.Pinned,
        [unchecked((int) 0x8A15008E)] = WingetFailure.TechnologyDiffers,
        [unchecked((int) 0x8A150101)] = WingetFailure.AppRunning,
        [unchecked((int) 0x8A150102)] = WingetFailure.InstallInProgress,
        [unchecked((int) 0x8A150103)] = WingetFailure.FileInUse,
        [unchecked((int) 0x8A150104)] = WingetFailure.DependencyMissing,
        [unchecked((int) 0x8A150105)] = WingetFailure.DiskFull,
        [unchecked((int) 0x8A150106)] = WingetFailure.OutOfMemory,
        [unchecked((int) 0x8A150107)] = WingetFailure.NoNetwork,
        [unchecked((int) 0x8A150108)] = WingetFailure.ContactSupport,
        [unchecked((int) 0x8A150109)] = WingetFailure.RestartToFinish,
        [unchecked((int) 0x8A15010A)] = WingetFailure.RestartToRetry,
        [unchecked((int) 0x8A15010B)] = WingetFailure.Restarting,
        [unchecked((int) 0x8A15010C)] = WingetFailure.Cancelled,
        [unchecked((int) 0x8A15010D)] = WingetFailure.OtherVersionInstalled,
        [unchecked((int) 0x8A15010E)] = WingetFailure.HigherVersionInstalled,
        [unchecked((int) 0x8A15010F)] = WingetFailure.BlockedByPolicy,
        [unchecked((int) 0x8A150110)] = WingetFailure.DependenciesFailed,
        [unchecked((int) 0x8A150111)] = WingetFailure.FileInUse,
        [unchecked((int) 0x8A150113)] = WingetFailure.NotSupported,
        [unchecked((int) 0x8A150114)] = WingetFailure.CannotUpgrade,
        [unchecked((int) 0x80070005)] = WingetFailure.NeedsAdmin,
        [740] = WingetFailure.NeedsAdmin,
        [1925] = WingetFailure.NeedsAdmin,
        [1602] = WingetFailure.Cancelled,
        [1603] = WingetFailure.InstallerFailed,
        [1618] = WingetFailure.InstallInProgress,
    };

    /// <summary>
    /// winget's texts, for a code that says nothing by itself, such as the exit code of an
    /// elevated run or a generic installer failure.
    /// </summary>
    static readonly (string Text, WingetFailure Kind)[] Texts =
    [
        ("requires administrator", WingetFailure.NeedsAdmin),
        ("run as administrator", WingetFailure.NeedsAdmin),
        ("elevation", WingetFailure.NeedsAdmin),
        ("is pinned", WingetFailure.Pinned),
        ("No applicable upgrade found", WingetFailure.NoUpdate),
        ("No available upgrade found", WingetFailure.NoUpdate),
        ("No applicable installer", WingetFailure.NoInstaller),
        ("No installed package found", WingetFailure.NotFound),
        ("No package found", WingetFailure.NotFound),
        ("already installed", WingetFailure.AlreadyInstalled),
        ("There is already a pin", WingetFailure.PinExists),
        ("There is no pin", WingetFailure.NoPin),
    ];

    /// <summary>What failed, by the exit code, else by the texts in the message and output.</summary>
    public static WingetFailure Classify(int exitCode, string message, string? stdOut)
    {
        // A known code wins over any text. E.g. exit code 1603 with "is pinned" in the output
        // classifies as InstallerFailed, not Pinned.
        if (Codes.TryGetValue(exitCode, out var kind)) return kind;

        // The first entry that matches wins, in array order. For each entry the message and the
        // output are both checked, so an earlier entry found only in the output beats a later one
        // found in the message.
        foreach (var (text, textKind) in Texts)
        {
            // A null output never matches, and case is ignored, so "Requires Administrator" also
            // counts.
            if (message.Contains(text, StringComparison.OrdinalIgnoreCase)
                || (stdOut?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false))
                return textKind;
        }

        // Summarise turns this into the message itself, or into the hex code when the message is
        // empty.
        return WingetFailure.Unknown;
    }

    /// <summary>
    /// A short plain sentence for a known failure, worded for a removal when <paramref
    /// name="removing" />; else the message itself; else the exit code in hex.
    /// </summary>
    public static string Summarise(int exitCode, string message, bool removing, string? stdOut)
    {
        // Changes only the sentences that name the action, and NotFound's wording; the kind is the
        // same either way.
        var action = removing ? "uninstall" : "install";
        // The last arm covers Unknown. E.g. exit code -1 with an empty message gives "winget
        // failed with code 0xFFFFFFFF.", because X8 prints the int's 32 bits.
        return Classify(exitCode, message, stdOut) switch
        {
            WingetFailure.NoInstaller => "No installer of this package works on this PC.",
            WingetFailure.HashMismatch => "The download did not match the package's manifest, so it was not installed.",
            WingetFailure.NotFound => removing
                ? "winget could not find this package among the installed ones."
                : "winget could not find this package in its sources.",
            WingetFailure.NeedsAdmin => $"The {action} needs administrator rights.",
            WingetFailure.NoUpdate => "No update of this package applies to this PC.",
            WingetFailure.SomeFailed => "Some packages could not be updated.",
            WingetFailure.BlockedByPolicy => $"Your organisation's policy blocks this {action}.",
            WingetFailure.AgreementsDeclined => "The package's agreements were not accepted.",
            WingetFailure.NotNewer => "The update is not newer than the installed version.",
            WingetFailure.VersionUnknown => "The installed version is unknown, so it cannot be updated.",
            WingetFailure.AdminContext => $"This installer cannot {action} as administrator.",
            WingetFailure.AlreadyInstalled => "A version of this package is already installed.",
            WingetFailure.PinExists => "Updates for this package are already skipped.",
            WingetFailure.NoPin => "Updates for this package were not being skipped.",
            WingetFailure.Pinned => "Updates for this package are skipped. Resume them to update it.",
            WingetFailure.TechnologyDiffers => "The update installs a different way: uninstall the package, then install it again.",
            WingetFailure.AppRunning => $"The app is running. Close it and try the {action} again.",
            WingetFailure.InstallInProgress => $"Another installation is in progress. Try the {action} again when it ends.",
            WingetFailure.FileInUse => $"A file it needs is in use. Close the app that uses it and try the {action} again.",
            WingetFailure.DependencyMissing => "Something the package depends on is missing.",
            WingetFailure.DiskFull => "The disk is full.",
            WingetFailure.OutOfMemory => "There is not enough memory.",
            WingetFailure.NoNetwork => "It needs a network connection.",
            WingetFailure.ContactSupport => "The installer failed. Contact the package's support.",
            WingetFailure.RestartToFinish => $"Restart the PC to finish the {action}.",
            WingetFailure.RestartToRetry => $"Restart the PC, then try the {action} again.",
            WingetFailure.Restarting => $"The PC is restarting to finish the {action}.",
            WingetFailure.Cancelled => $"The {action} was cancelled.",
            WingetFailure.OtherVersionInstalled => "Another version of this package is already installed.",
            WingetFailure.HigherVersionInstalled => "A newer version of this package is already installed.",
            WingetFailure.DependenciesFailed => "The packages it depends on did not install.",
            WingetFailure.NotSupported => "This package does not support this PC.",
            WingetFailure.CannotUpgrade => "The installer cannot update this installation: uninstall the package, then install it again.",
            WingetFailure.InstallerFailed => $"The installer failed to {action} the package.",
            _ => message.Length > 0 ? message : $"winget failed with code 0x{exitCode:X8}.",
        };
    }

    /// <summary>Whether the failure asks for the operation to run as administrator.</summary>
    public static bool WantsAdmin(int exitCode, string message, string? stdOut) =>
        Classify(exitCode, message, stdOut) == WingetFailure.NeedsAdmin;

    /// <summary>
    /// Whether the update can only be had by uninstalling, then installing: the install
    /// technology differs, or the installer cannot upgrade this installation.
    /// </summary>
    public static bool NeedsReinstall(int exitCode) =>
        Codes.GetValueOrDefault(exitCode) is WingetFailure.TechnologyDiffers or WingetFailure.CannotUpgrade;

    /// <summary>Whether an update that failed this way would only fail again here.</summary>
    public static bool CannotUpdateHere(WingetFailure kind) => kind is WingetFailure.Pinned
        or WingetFailure.NoUpdate or WingetFailure.NoInstaller or WingetFailure.VersionUnknown
        or WingetFailure.NotNewer or WingetFailure.BlockedByPolicy or WingetFailure.NotSupported;
}
