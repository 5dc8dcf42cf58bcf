/*
 * Drives one Operation through the lines and exit results that winget gives, and checks its
 * progress, text and per-package flags. Start builds an operation for the package "Vendor.App"
 * named "App", and Exit wraps an exit code and stderr in a WingetResult. Report feeds one output
 * line, Complete ends the operation, and BeginItem and EndItem record each package of an
 * update-all run. Most lookups are asserted with a key in another case than it was given in.
 */
using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class OperationTests
{
    /// <summary>
    /// These are winget's exit codes as signed 32-bit values, named for the outcome each test
    /// treats them as.
    /// </summary>
    const int NotFound = -1978335212, NeedsAdmin = -1978335207, Pinned = -1978335128;
    const int TechnologyDiffers = -1978335090, BatchFailed = -1978335188, RestartToFinish = -1978334967;

    static Operation Start(OperationKind kind, bool asAdmin = false) =>
        new() { Key = "Vendor.App", PackageName = "App", Kind = kind, AsAdmin = asAdmin };

    static WingetResult Exit(int code, string stdErr = "") => new(code, string.Empty, stdErr);

    [Fact]
    public void ThePhaseOnlyMovesForwardThroughThePercentBands()
    {
        var operation = Start(OperationKind.Install);
        var seen = new List<(OperationPhase, double)>();
        foreach (var line in new[] { "Found App [Vendor.App] Version 2.0", "Downloading https://example.test/app.msi",
                     "Found the rest", "Successfully verified installer hash", "Starting package install...", "Successfully installed" })
        {
            operation.Report(line);
            seen.Add((operation.Phase, operation.Percent));
        }

        // "Found the rest" also begins with "Found", yet the phase stays at Downloading 0.40. This
        // shows that a line naming an earlier phase never moves the operation back.
        Assert.Equal([(OperationPhase.Located, 0.15), (OperationPhase.Downloading, 0.40), (OperationPhase.Downloading, 0.40),
            (OperationPhase.Verified, 0.62), (OperationPhase.Installing, 0.80), (OperationPhase.Done, 1.0)], seen);
        Assert.Equal("Installing App…  Successfully installed", operation.Status);
    }

    [Fact]
    public void TheReinstallMarkerMovesToStageTwoAndIsNotShown()
    {
        var operation = Start(OperationKind.Reinstall);
        operation.Report("Downloading https://example.test/app.msi");
        // Before the marker, a reinstall is in its first stage, which covers the first 35% of the
        // bar. So Downloading's 0.40 shows as 0.40 × 0.35 = 0.14.
        Assert.Equal(0.40 * 0.35, operation.Percent, 6);

        operation.Report(Operation.ReinstallMarker);

        Assert.Equal("Reinstalling App: installing the new version…", operation.Status);
        // The marker starts stage two, which spans the remaining 65%. Its first step of 0.04 gives
        // 0.35 + 0.04 × 0.65 = 0.376. The marker text itself never reaches Status.
        Assert.Equal(0.35 + 0.04 * 0.65, operation.Percent, 6);
        Assert.Equal("Installing…", operation.RowLabel);
    }

    [Fact]
    public void CompleteWithSuccessKeepsTheLastLine()
    {
        var operation = Start(OperationKind.Install);
        operation.Report("Successfully installed");
        operation.Complete(Exit(0), null);

        Assert.False(operation.IsRunning);
        Assert.False(operation.Failed);
        Assert.Equal("Successfully installed", operation.Summary);
    }

    [Fact]
    public void CompleteWithARestartCountsAsInstalledAndNeedsTheRestart()
    {
        var operation = Start(OperationKind.Skip);
        // This exit code is asserted as not failed. NeedsRestart finds the key in lower case, so
        // the lookup ignores case.
        operation.Complete(Exit(RestartToFinish), null);

        Assert.False(operation.Failed);
        Assert.StartsWith("Updates for App are skipped", operation.Summary);
        Assert.True(operation.NeedsRestart("vendor.app"));
    }

    [Fact]
    public void CompleteWithAnErrorFailsWithThatText()
    {
        var operation = Start(OperationKind.Update);
        // A null result with error text stands for winget failing to start. The text becomes the
        // summary, and no admin flag is raised.
        operation.Complete(null, "winget could not be started.");

        Assert.True(operation.Failed);
        Assert.Equal("winget could not be started.", operation.Summary);
        Assert.False(operation.WantsAdmin("Vendor.App"));
    }

    [Fact]
    public void CompleteWithAFailureSummarisesItForARemoval()
    {
        var operation = Start(OperationKind.Uninstall);
        operation.Report("No installed package found matching input criteria.");
        operation.Complete(Exit(NotFound), null);

        Assert.True(operation.Failed);
        // The expected summary is whatever WingetErrors.Summarise builds for this code with its
        // third argument true, the argument this uninstall case passes.
        Assert.Equal(WingetErrors.Summarise(NotFound, "", true, null), operation.Summary);
    }

    [Fact]
    public void UpdateAllShowsItsOwnLastLine()
    {
        var operation = Start(OperationKind.UpdateAll);
        operation.Report("2 package(s) failed to upgrade.");
        operation.Complete(Exit(BatchFailed), null);

        Assert.True(operation.Failed);
        // For update-all, the batch's own last line is the summary, rather than a text derived
        // from the exit code.
        Assert.Equal("2 package(s) failed to upgrade.", operation.Summary);
    }

    [Fact]
    public void AFailedSecondStageSaysTheOldVersionIsGone()
    {
        var operation = Start(OperationKind.Reinstall);
        operation.Report(Operation.ReinstallMarker);
        // Once the marker has been seen, a failure is wrapped in a message saying the old version
        // was removed. That message begins and ends with fixed text around the failure's detail.
        operation.Complete(Exit(NotFound, "No package found matching input criteria."), null);

        Assert.StartsWith("The old version was removed, but the new one did not install. ", operation.Summary);
        Assert.EndsWith(" Install it again from its page.", operation.Summary);
    }

    /// <summary>
    /// The rows check NeedsAdmin without and with AsAdmin, then TechnologyDiffers and Pinned. When
    /// the operation already ran as admin, NeedsAdmin flags nothing.
    /// </summary>
    [Theory]
    [InlineData(NeedsAdmin, false, true, false, false)]
    [InlineData(NeedsAdmin, true, false, false, false)]
    [InlineData(TechnologyDiffers, false, false, true, false)]
    [InlineData(Pinned, false, false, false, true)]
    public void AFailedUpdateIsFlaggedForWhatItAsks(int code, bool asAdmin, bool admin, bool reinstall, bool cannot)
    {
        var operation = Start(OperationKind.Update, asAdmin);
        operation.Complete(Exit(code), null);

        Assert.Equal((admin, reinstall, cannot),
            (operation.WantsAdmin("Vendor.App"), operation.NeedsReinstall("Vendor.App"), operation.CannotUpdate("Vendor.App")));
    }

    [Fact]
    public void EndItemRecordsEachPackageInItsSets()
    {
        var operation = Start(OperationKind.UpdateAll);
        operation.BeginItem("A.One", "One");
        Assert.Equal("Updating One…", operation.Heading);
        operation.EndItem("A.One", "", RestartNeed.ToFinish, wantsAdmin: true);
        operation.EndItem("B.Two", "It failed.", RestartNeed.ToRetry, true, true, true);
        operation.EndItem("C.Three", "It failed too.", RestartNeed.Underway);

        // After the items end, the heading returns to the update-all text.
        Assert.Equal("Updating all packages…", operation.Heading);
        Assert.True(operation.WasUpdated("a.one"));
        Assert.False(operation.WantsAdmin("A.One"));
        Assert.Equal(["B.Two", "C.Three"], operation.FailedItems);
        Assert.Equal("It failed.", operation.FailureFor("B.Two"));
        Assert.True(operation.WantsAdmin("B.Two") && operation.NeedsReinstall("B.Two") && operation.CannotUpdate("B.Two"));
        // ToFinish and Underway count as needing a restart, while ToRetry does not.
        Assert.Equal([true, false, true], new[] { "A.One", "B.Two", "C.Three" }.Select(operation.NeedsRestart));
    }
}
