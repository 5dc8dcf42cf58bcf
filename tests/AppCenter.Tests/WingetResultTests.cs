/*
 * Checks that WingetResult's Restart, Installed and Success follow from the exit code alone.
 * Success is true only for 0, while several nonzero restart codes still report the package as
 * installed.
 */
using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class WingetResultTests
{
    [Theory]
    [InlineData(0, RestartNeed.None, true)]
    [InlineData(-1978334967, RestartNeed.ToFinish, true)]
    [InlineData(3010, RestartNeed.ToFinish, true)]
    [InlineData(-1978334966, RestartNeed.ToRetry, false)]
    [InlineData(-1978334965, RestartNeed.Underway, true)]
    [InlineData(1641, RestartNeed.Underway, true)]
    [InlineData(1603, RestartNeed.None, false)]
    public void RestartCodesDecideWhatIsInstalled(int code, RestartNeed restart, bool installed)
    {
        var result = new WingetResult(code, "", "");
        // The expected Success comes from code == 0 in each row.
        Assert.Equal((restart, installed, code == 0), (result.Restart, result.Installed, result.Success));
    }
}
