using AppCenter.Services;

namespace AppCenter.Tests;

/// <summary>The winget stand-in in place, over a catalog file that the test writes.</summary>
sealed class StandIn : IDisposable
{
    /// <summary>
    /// Each entry sets up a case the tests check: an id in the winget and an explicit source,
    /// versions listed out of order, an installed package with no source, one id in two sources,
    /// and an installer that exits with 1603.
    /// </summary>
    public const string Catalog = """
        {
          "sources": [
            { "id": "Microsoft.Winget.Source_8wekyb3d8bbwe", "name": "winget", "type": "Microsoft.PreIndexed.Package" },
            { "id": "StoreEdgeFD", "name": "msstore", "type": "Microsoft.Rest" },
            { "id": "Team.Source", "name": "team", "type": "Microsoft.Rest", "explicit": true }
          ],
          "packages": [
            { "id": "Vendor.Editor", "name": "Editor", "source": "winget", "versions": [ "2.0.1", "2.10", "1.9" ], "installed": "2.0.1",
              "publisher": "Vendor", "packageUrl": "https://vendor.test/editor", "license": "MIT", "tags": [ "editor", "text" ],
              "documentation": [ { "label": "Manual", "url": "https://vendor.test/manual" } ],
              "agreements": [ { "label": "Licence", "text": "Use it." } ],
              "icons": [ { "url": "https://vendor.test/32.png", "type": "Png", "resolution": "Square32", "theme": "Dark" },
                         { "url": "https://vendor.test/big.ico", "type": "Ico", "resolution": "Square256", "theme": "Default" } ] },
            { "id": "Vendor.Editor", "name": "Editor", "source": "team", "versions": [ "9.0" ] },
            { "id": "Vendor.Terminal", "name": "Terminal", "source": "msstore", "versions": [ "1.4" ], "installed": "1.4.0" },
            { "id": "Vendor.Old", "name": "Old Tool", "installed": "0.9" },
            { "id": "Vendor.Player", "name": "Player", "source": "winget", "versions": [ "3.2" ] },
            { "id": "Vendor.Player", "name": "Player", "source": "msstore", "versions": [ "3.2" ] },
            { "id": "Vendor.Broken", "name": "Broken", "source": "winget", "versions": [ "1.1" ], "installed": "1.0", "installerExitCode": 1603 }
          ]
        }
        """;

    /// <summary>The engine registers in this process; the winget command lies beside the tests.</summary>
    static StandIn() => StartupHook.Initialize();

    /// <summary>
    /// GetTempFileName creates an empty file, and the constructor overwrites it with the catalog.
    /// </summary>
    public string Path { get; } = System.IO.Path.GetTempFileName();

    public StandIn(string catalog = Catalog)
    {
        File.WriteAllText(Path, catalog);
        Environment.SetEnvironmentVariable("WINGET_CATALOG", Path);
        // After two consecutive failures the engine stays switched off until Reset, so every new
        // catalog starts it afresh.
        WingetApi.Reset();
    }

    public void Dispose() => File.Delete(Path);
}
