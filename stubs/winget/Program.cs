// Stand-in for the winget command: installs, upgrades, uninstalls and pins the packages of the
// catalog file that the engine stand-in serves, printing winget's lines and exiting with winget's
// codes. Linux keeps only the low 8 bits of a process's exit code, so a caller sees those.
using WingetStub;

const int NotFound = -1978335212, NoUpdate = -1978335189, AlreadyInstalled = -1978335135;
const int PinExists = -1978335134, NoPin = -1978335133, Pinned = -1978335128;

var verb = args is ["pin", var pinVerb, ..] ? $"pin {pinVerb}" : args.FirstOrDefault();
var id = args.SkipWhile(argument => argument != "--id").ElementAtOrDefault(1) ?? "";
var catalog = Catalog.Read();
var entries = catalog.Entries(id).ToList();
var installed = entries.Find(entry => entry.Installed is not null);
var name = entries.FirstOrDefault()?.Name ?? id;
var pinned = entries.Any(entry => entry.Pinned);
// An explicit source is searched only when named, and this stand-in names none.
var newest = Catalog.Newest(entries.Where(entry => catalog.SourceNamed(entry.Source) is { Explicit: false })).FirstOrDefault();

return verb switch
{
    "install" when newest.Offer is null => Say("No package found matching input criteria.", NotFound),
    "install" when installed is not null => Say("A package version is already installed. Installation cancelled.", AlreadyInstalled),
    "install" => Install(newest.Offer, newest.Offer),
    "upgrade" or "uninstall" when installed is null => Say("No installed package found matching input criteria.", NotFound),
    "upgrade" when pinned =>
        Say("The package is pinned and cannot be upgraded. Use the 'winget pin' command to view and edit pins.", Pinned),
    "upgrade" when newest.Offer is null || Catalog.Compare(newest.Version, installed!.Installed!) <= 0 =>
        Say("No available upgrade found.", NoUpdate),
    "upgrade" => Install(newest.Offer, installed!),
    "uninstall" => Uninstall(installed!),
    "pin add" when entries.Count is 0 => Say("No package found matching input criteria.", NotFound),
    "pin add" when pinned => Say($"There is already a pin for package {name}", PinExists),
    "pin remove" when !pinned => Say($"There is no pin for package {name}", NoPin),
    "pin add" or "pin remove" => Pin(!pinned),
    _ => Say($"Unrecognized command: {string.Join(' ', args)}", 1),
};

/// <summary>Installs the newest version of the offer; the installed record is the target's.</summary>
int Install(Package offer, Package target)
{
    Console.WriteLine($"Found {offer.Name} [{offer.Id}] Version {newest.Version}");
    Console.WriteLine($"Downloading {offer.Field("installerUrl") ?? offer.Id}");
    Console.WriteLine("Successfully verified installer hash");
    Console.WriteLine("Starting package install...");
    return RunInstaller(offer, "Successfully installed", () => target.Installed = newest.Version);
}

int Uninstall(Package package)
{
    Console.WriteLine($"Found {package.Name} [{package.Id}]");
    Console.WriteLine("Starting package uninstall...");
    return RunInstaller(package, "Successfully uninstalled", () => package.Installed = null);
}

/// <summary>
/// The package's installer ends with the code its catalog entry names, else 0. A restart need
/// still installs; any other code fails, and the catalog stays as it was.
/// </summary>
int RunInstaller(Package package, string success, Action change)
{
    var code = package.InstallerExitCode ?? 0;
    if (code is not (0 or 3010 or 1641)) return Say($"Installer failed with exit code: {code}", code);

    change();
    catalog.Write();
    return Say(success, code);
}

int Pin(bool add)
{
    entries.ForEach(entry => entry.Pinned = add);
    catalog.Write();
    return Say(add ? "Pin added successfully" : "Pin removed successfully", 0);
}

static int Say(string line, int code)
{
    Console.WriteLine(line);
    return code;
}
