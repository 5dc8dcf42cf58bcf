/*
 * Checks that the source-generated AppJsonContext reads the catalog and settings leniently and
 * writes them back. The catalog JSON has comments, trailing commas, a number written as a string
 * and properties the model may not name. The test asserts that those properties, and values it
 * doesn't assert on the typed model, survive a serialise and reparse.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using AppCenter.Services;
using Xunit;

namespace AppCenter.Tests;

public class JsonDocumentTests
{
    [Fact]
    public void TheCatalogIsReadLenientlyAndWrittenBackWhole()
    {
        const string json = """
            {
              // a comment
              "appstreams": [ { "id": "org.example.App", "added_at": "1700000000", "name": "App", }, ],
              "hits": { "org.example.App": [ 1, 2 ] },
              "hits_metadata": { "lastmod": "2026-12-01" },
              "served_by": { "mirror": "eu", "weight": 3 },
            }
            """;

        var catalog = JsonSerializer.Deserialize(json, AppJsonContext.Default.CatalogRoot)!;
        Assert.Equal(1700000000, catalog.appstreams[0].added_at);
        Assert.Equal([1, 2], catalog.hits["org.example.App"]);

        var written = JsonNode.Parse(JsonSerializer.Serialize(catalog, AppJsonContext.Default.CatalogRoot))!;
        Assert.Equal("eu", (string?) written["served_by"]!["mirror"]);
        Assert.Equal("2026-12-01", (string?) written["hits_metadata"]!["lastmod"]);
        Assert.Equal("App", (string?) written["appstreams"]![0]!["name"]);
    }

    [Fact]
    public void SettingsDefaultTheLockThreshold()
    {
        Assert.Equal(3000, JsonSerializer.Deserialize("{}", AppJsonContext.Default.Settings)!.LockThresholdMillisecond);
        // An empty object yields the 3000 default. The quoted "250" shows that a number written as
        // a string is accepted for this setting as well.
        Assert.Equal(250, JsonSerializer.Deserialize("""{ "lockthresholdmillisecond": "250" }""", AppJsonContext.Default.Settings)!.LockThresholdMillisecond);
    }
}
