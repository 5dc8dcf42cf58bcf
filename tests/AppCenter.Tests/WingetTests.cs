using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

/// <summary>Operations run by Winget through the winget command's stand-in.</summary>
public class WingetTests : IDisposable
{
    readonly StandIn _standIn = new();

    public void Dispose() => _standIn.Dispose();

    /// <summary>
    /// The update list is used only by UpdateAll, which takes its packages from it.
    /// </summary>
    static async Task<Operation> Run(OperationKind kind, string id, string name, IReadOnlyList<WingetInstalled>? updates = null)
    {
        var operation = new Operation { Key = id, PackageName = name, Kind = kind };
        await Winget.RunAsync(operation, updates);
        return operation;
    }

    /// <summary>
    /// Returns null when the id is not installed, and throws if it appears more than once.
    /// </summary>
    static async Task<WingetInstalled?> Installed(string id) =>
        (await WingetApi.CheckForUpdatesAsync()).Value!.SingleOrDefault(row => row.Id == id);

    [Fact]
    public async Task AnInstallEndsDoneAndThePackageShowsInstalled()
    {
        var operation = await Run(OperationKind.Install, "Vendor.Player", "Player");

        // A finished operation is not running and its Percent is 1.0.
        Assert.Equal((false, false, "Successfully installed", 1.0), (operation.IsRunning, operation.Failed, operation.Summary, operation.Percent));
        // Player is listed in both winget and msstore, and the install records winget as its
        // source.
        Assert.Equal(new WingetInstalled("Vendor.Player", "Player", "3.2", "3.2", "winget", false), await Installed("Vendor.Player"));
    }

    [Fact]
    public async Task AFailedUpdateSaysWhyAndWhatItAsks()
    {
        // Terminal's installed 1.4.0 already matches msstore's 1.4, so the update fails as not
        // applicable.
        var operation = await Run(OperationKind.Update, "Vendor.Terminal", "Terminal");

        Assert.True(operation.Failed);
        Assert.Equal("No update of this package applies to this PC.", operation.Summary);
        Assert.Equal((true, false, false),
            (operation.CannotUpdate("Vendor.Terminal"), operation.WantsAdmin("Vendor.Terminal"), operation.NeedsReinstall("Vendor.Terminal")));
    }

    [Fact]
    public async Task AReinstallPassesThroughStageTwo()
    {
        var operation = await Run(OperationKind.Reinstall, "Vendor.Editor", "Editor");

        // Status joins the stage text and the result. The removal stage succeeded, so the text
        // shows stage two.
        Assert.Equal("Reinstalling Editor: installing the new version…  Successfully installed", operation.Status);
        Assert.False(operation.Failed);
        Assert.Equal("2.10", (await Installed("Vendor.Editor"))!.Version);
    }

    [Fact]
    public async Task AReinstallWhoseRemovalFailsEndsThere()
    {
        var operation = await Run(OperationKind.Reinstall, "Vendor.Broken", "Broken");

        // The uninstall fails with the installer's 1603, so no install is tried and 1.0 stays
        // installed.
        Assert.Equal("Reinstalling Broken: uninstalling the old version…  Installer failed with exit code: 1603", operation.Status);
        Assert.True(operation.Failed);
        Assert.Equal("1.0", (await Installed("Vendor.Broken"))!.Version);
    }

    [Fact]
    public async Task UpdateAllRecordsEachPackage()
    {
        // The list passed in decides which packages UpdateAll touches. Sorting puts Broken before
        // Editor.
        var updates = (await WingetApi.CheckForUpdatesAsync()).Value!.Where(row => row.IsUpdate).OrderBy(row => row.Id).ToList();
        var operation = await Run(OperationKind.UpdateAll, Operation.UpdateAllKey, "All", updates);

        Assert.Equal(["Vendor.Broken", "Vendor.Editor"], updates.Select(row => row.Id));
        Assert.True(operation.WasUpdated("Vendor.Editor"));
        // One failed item marks the whole operation as failed, while Editor's update still went
        // through.
        Assert.Equal(["Vendor.Broken"], operation.FailedItems);
        Assert.Equal("Installer failed with exit code: 1603", operation.FailureFor("Vendor.Broken"));
        Assert.True(operation.Failed);
        Assert.False((await Installed("Vendor.Editor"))!.IsUpdate);
    }

    [Fact]
    public async Task ASkippedPackageSaysItIsPinnedWhenUpdated()
    {
        // The calls run in order: Skip, then Update while skipped, then Resume.
        var skip = await Run(OperationKind.Skip, "Vendor.Editor", "Editor");
        var update = await Run(OperationKind.Update, "Vendor.Editor", "Editor");
        var resume = await Run(OperationKind.Resume, "Vendor.Editor", "Editor");

        Assert.Equal("Updates for Editor are skipped from now on. Resume them from the Skipped updates list.", skip.Summary);
        Assert.Equal("Updates for this package are skipped. Resume them to update it.", update.Summary);
        // An update of a skipped package counts as one that cannot be done from here.
        Assert.True(update.CannotUpdate("Vendor.Editor"));
        Assert.Equal("Updates for Editor are offered again.", resume.Summary);
    }

    [Fact]
    public async Task AWingetThatCannotStartFailsTheOperation()
    {
        var winget = Path.Combine(AppContext.BaseDirectory, "winget");
        var mode = File.GetUnixFileMode(winget);
        File.SetUnixFileMode(winget, UnixFileMode.UserRead);
        try
        {
            var operation = await Run(OperationKind.Install, "Vendor.Player", "Player");

            Assert.True(operation.Failed);
            Assert.StartsWith("winget could not be started: ", operation.Summary);
        }
        finally
        {
            // Restores the original mode even when an assertion fails, so the other tests can
            // still start the command.
            File.SetUnixFileMode(winget, mode);
        }
    }
}
