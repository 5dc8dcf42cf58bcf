/*
 * Tests of WingetErrors, which maps a winget exit code and its texts to a summary sentence, a
 * failure kind, and the flags for asking for admin rights or a reinstall. Codes are written as
 * signed ints, the form the methods take. Classify's result feeds CannotUpdateHere, so the last
 * test goes through both methods.
 */
using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class WingetErrorsTests
{
    [Fact]
    public void AKnownCodeGetsItsSentenceWordedForTheAction()
    {
        // The same code's sentence names the install or the uninstall depending on the boolean
        // argument.
        Assert.Equal("The app is running. Close it and try the install again.",
            WingetErrors.Summarise(-1978334975, "Installer failed", false, null));
        Assert.Equal("The app is running. Close it and try the uninstall again.",
            WingetErrors.Summarise(-1978334975, "Installer failed", true, null));
    }

    [Fact]
    public void AnUnknownCodeFallsBackToTheMessageThenTheCode()
    {
        // An unknown code with a message returns the message unchanged. With an empty message, the
        // code is shown as hex: 0x8A15FFFF is passed in as a negative int and printed back as
        // 0x8A15FFFF.
        Assert.Equal("Something odd happened", WingetErrors.Summarise(42, "Something odd happened", false, "output"));
        Assert.Equal("winget failed with code 0x8A15FFFF.", WingetErrors.Summarise(unchecked((int) 0x8A15FFFF), "", false, null));
    }

    [Fact]
    public void TheTextsClassifyACodeThatSaysNothing()
    {
        // Code 1 says nothing by itself, so the message or the output text decides the failure
        // kind.
        Assert.Equal(WingetFailure.Pinned, WingetErrors.Classify(1, "", "The package is pinned and cannot be upgraded."));
        Assert.Equal(WingetFailure.NoUpdate, WingetErrors.Classify(1, "No applicable upgrade found.", null));
        // A code with its own meaning decides the kind here, even though the message says
        // otherwise.
        Assert.Equal(WingetFailure.NotFound, WingetErrors.Classify(-1978335212, "A package version is already installed.", null));
    }

    /// <summary>
    /// Admin rights are wanted when either the code or the message says so. A message about not
    /// running from an admin context gives false.
    /// </summary>
    [Theory]
    [InlineData(-1978335207, "", true)]
    [InlineData(740, "", true)]
    [InlineData(-2147024891, "", true)]
    [InlineData(1, "This command requires administrator privileges.", true)]
    [InlineData(-1978335146, "installer cannot run from an administrator context", false)]
    [InlineData(1603, "", false)]
    public void WantsAdminForTheCodesAndTextsThatSaySo(int code, string message, bool wanted) =>
        Assert.Equal(wanted, WingetErrors.WantsAdmin(code, message, null));

    [Theory]
    [InlineData(-1978335090, true)]
    [InlineData(-1978334956, true)]
    [InlineData(-1978335189, false)]
    public void NeedsReinstallWhenTheUpdateCannotUpgradeInPlace(int code, bool needed) =>
        Assert.Equal(needed, WingetErrors.NeedsReinstall(code));

    /// <summary>
    /// Only failure kinds that would fail again on a retry block updating from here.
    /// </summary>
    [Theory]
    [InlineData(-1978335128, true)]
    [InlineData(-1978335189, true)]
    [InlineData(-1978335216, true)]
    [InlineData(-1978335152, true)]
    [InlineData(-1978335153, true)]
    [InlineData(-1978334961, true)]
    [InlineData(-1978334957, true)]
    [InlineData(-1978334974, false)]
    [InlineData(-1978335207, false)]
    public void CannotUpdateHereOnlyForWhatWouldFailAgain(int code, bool cannot) =>
        Assert.Equal(cannot, WingetErrors.CannotUpdateHere(WingetErrors.Classify(code, "", null)));
}
