using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class WingetApiTests : IDisposable
{
    readonly StandIn _standIn = new();

    public void Dispose() => _standIn.Dispose();

    [Fact]
    public async Task ShowReadsThePackagesManifest()
    {
        var manifest = (await WingetApi.ShowAsync("Vendor.Editor")).Value!;

        // 2.10 is chosen over 2.0.1 and 1.9, so versions compare by number, not as text, and the
        // explicit source's 9.0 is not considered.
        Assert.Equal(("Vendor.Editor", "Editor", "2.10"), (manifest.Id, manifest.Name, manifest.Version));
        Assert.Equal(("Vendor", "https://vendor.test/editor", "MIT", ""), (manifest.Publisher, manifest.Homepage, manifest.License, manifest.Copyright));
        Assert.Equal(["editor", "text"], manifest.Tags);
        Assert.Equal([new WingetLink("Manual", "https://vendor.test/manual")], manifest.Documentation);
        Assert.Equal([new WingetAgreement("Licence", "Use it.", "")], manifest.Agreements);
    }

    [Fact]
    public async Task ShowAnswersNullWithoutASingleExactMatch()
    {
        // An unknown id, an id found in two sources, and a case mismatch each get an answer whose
        // value is null.
        Assert.Equal(Answer<WingetManifest>.Of(null!), await WingetApi.ShowAsync("Vendor.Nothing"));
        Assert.Equal(Answer<WingetManifest>.Of(null!), await WingetApi.ShowAsync("Vendor.Player"));
        Assert.Equal(Answer<WingetManifest>.Of(null!), await WingetApi.ShowAsync("vendor.editor"));
        // A blank id gets no answer at all, which is different from answering null.
        Assert.False((await WingetApi.ShowAsync(" ")).Answered);
    }

    [Fact]
    public async Task CheckForUpdatesListsTheInstalledPackages()
    {
        // Sorted by id, so the comparison does not depend on the order the catalog returns rows
        // in.
        var installed = (await WingetApi.CheckForUpdatesAsync()).Value!.OrderBy(row => row.Id);

        // Old Tool has no source, so its available version and source are empty. Terminal's 1.4.0
        // against 1.4 is not treated as an update.
        Assert.Equal([
            new WingetInstalled("Vendor.Broken", "Broken", "1.0", "1.1", "winget", true),
            new WingetInstalled("Vendor.Editor", "Editor", "2.0.1", "2.10", "winget", true),
            new WingetInstalled("Vendor.Old", "Old Tool", "0.9", "", "", false),
            new WingetInstalled("Vendor.Terminal", "Terminal", "1.4.0", "1.4", "msstore", false),
        ], installed);
    }

    [Fact]
    public async Task IconsListThePreIndexedSourcesIcons()
    {
        // Resolution Square32 is reduced to 32 and Square256 to 256.
        Assert.Equal([
            new WingetIcon("https://vendor.test/32.png", WingetIconType.Png, 32, WingetIconTheme.Dark),
            new WingetIcon("https://vendor.test/big.ico", WingetIconType.Ico, 256, WingetIconTheme.Default),
        ], (await WingetApi.IconsAsync("Vendor.Editor")).Value!);
        Assert.Empty((await WingetApi.IconsAsync("Vendor.Broken")).Value!);
        // Terminal comes from msstore, so no icons are listed for it, even though the query is
        // answered.
        Assert.Empty((await WingetApi.IconsAsync("Vendor.Terminal")).Value!);
    }

    [Fact]
    public async Task TwoFailuresInARowSwitchTheEngineOffUntilReset()
    {
        File.WriteAllText(_standIn.Path, "{ not a catalog");

        // The first failure leaves the engine available, and the second one switches it off.
        Assert.False((await WingetApi.ShowAsync("Vendor.Editor")).Answered);
        Assert.True(WingetApi.IsAvailable);
        Assert.False((await WingetApi.CheckForUpdatesAsync()).Answered);
        Assert.False(WingetApi.IsAvailable);
        Assert.Contains("could not be opened (status 1)", WingetApi.LastError);

        File.WriteAllText(_standIn.Path, StandIn.Catalog);
        // With a valid catalog back in place, calls still go unanswered until Reset.
        Assert.False((await WingetApi.IconsAsync("Vendor.Editor")).Answered);
        WingetApi.Reset();
        Assert.Equal("Editor", (await WingetApi.ShowAsync("Vendor.Editor")).Value!.Name);
    }
}
