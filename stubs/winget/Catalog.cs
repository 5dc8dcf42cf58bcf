// Stand-in for winget's sources: the catalog file that the engine and command stand-ins serve.
using System.Runtime.InteropServices.Marshalling;
using System.Text.Json;
using System.Text.Json.Serialization;
using static AppCenter.Services.WingetApi;

namespace WingetStub;

/// <summary>
/// The sources and packages of this machine, read from the file that WINGET_CATALOG names each
/// time they are asked for, so that a change to it shows in the next query.
/// </summary>
sealed class Catalog
{
    public List<Source> Sources { get; set; } = [];
    public List<Package> Packages { get; set; } = [];

    static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };

    static string Path => Environment.GetEnvironmentVariable("WINGET_CATALOG") ?? "catalog.json";

    /// <summary>Throws when the file is missing or is not a catalog.</summary>
    public static Catalog Read() =>
        JsonSerializer.Deserialize<Catalog>(File.ReadAllText(Path), Options)
        ?? throw new InvalidDataException($"{Path} holds no catalog.");

    /// <summary>The catalog, or null where the file cannot be read.</summary>
    public static Catalog? TryRead()
    {
        try
        {
            return Read();
        }
        catch (Exception failure) when (failure is IOException or UnauthorizedAccessException or JsonException or InvalidDataException)
        {
            return null;
        }
    }

    public void Write() => File.WriteAllText(Path, JsonSerializer.Serialize(this, Options));

    public Source? SourceNamed(string? name) => Sources.Find(source => source.Name == name);

    /// <summary>The offer of each source, and the installed copy, of one package id.</summary>
    public IEnumerable<Package> Entries(string id) => Packages.Where(package => package.Id == id);

    /// <summary>Compares versions as dotted numbers; a missing part counts as 0.</summary>
    public static int Compare(string left, string right)
    {
        var a = left.Split('.');
        var b = right.Split('.');
        for (var i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            var order = Part(a, i).CompareTo(Part(b, i));
            if (order != 0) return order;
        }
        return 0;

        static long Part(string[] parts, int i) => i < parts.Length && long.TryParse(parts[i], out var n) ? n : 0;
    }

    /// <summary>Each version that the offers carry, with its offer, newest first.</summary>
    public static IEnumerable<(Package Offer, string Version)> Newest(IEnumerable<Package> offers) =>
        offers.SelectMany(offer => offer.Versions.Select(version => (offer, version)))
            .OrderByDescending(offered => offered.version, Comparer<string>.Create(Compare));
}

sealed record Source(string Id, string Name, string Type, bool Explicit = false);

/// <summary>
/// One source's offer of a package, or, with no source, a package that no source offers.
/// <see cref="Installed" /> is the installed version, where it is installed.
/// </summary>
sealed class Package
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string? Source { get; set; }
    public List<string> Versions { get; set; } = [];
    public string? Installed { get; set; }
    public bool Pinned { get; set; }
    /// <summary>What the package's installer exits with, where it does not succeed.</summary>
    public int? InstallerExitCode { get; set; }
    public List<string> Tags { get; set; } = [];
    public List<Link> Documentation { get; set; } = [];
    public List<Agreement> Agreements { get; set; } = [];
    public List<Icon> Icons { get; set; } = [];

    /// <summary>The manifest's text fields (publisher, license, …), under their engine names.</summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Fields { get; set; } = [];

    public string? Field(string name) =>
        Fields.TryGetValue(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
}

[GeneratedComClass]
sealed partial class Link : Inspectable, IDocumentation
{
    public string Label { get; set; } = "";
    public string Url { get; set; } = "";

    public void get_DocumentLabel(out nint label) => label = Server.String(Label);
    public void get_DocumentUrl(out nint url) => url = Server.String(Url);
}

[GeneratedComClass]
sealed partial class Agreement : Inspectable, IPackageAgreement
{
    public string Label { get; set; } = "";
    public string? Text { get; set; }
    public string? Url { get; set; }

    public void get_Label(out nint label) => label = Server.String(Label);
    public void get_Text(out nint text) => text = Server.String(Text);
    public void get_Url(out nint url) => url = Server.String(Url);
}

[GeneratedComClass]
sealed partial class Icon : Inspectable, IIcon
{
    public string Url { get; set; } = "";
    public IconFileType Type { get; set; }
    public IconResolution Resolution { get; set; }
    public IconTheme Theme { get; set; }

    public void get_Url(out nint url) => url = Server.String(Url);
    public void get_FileType(out int type) => type = (int) Type;
    public void get_Resolution(out int resolution) => resolution = (int) Resolution;
    public void get_Theme(out int theme) => theme = (int) Theme;
}

enum IconFileType { Unknown, Jpeg, Png, Ico }

enum IconResolution { Custom, Square16, Square20, Square24, Square30, Square32, Square36, Square40, Square48, Square60, Square64, Square72, Square80, Square96, Square256 }

enum IconTheme { Unknown, Default, Light, Dark, HighContrast }
