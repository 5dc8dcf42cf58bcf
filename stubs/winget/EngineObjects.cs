// Stand-in for the objects that winget's engine hands out, serving the catalog file; each slot
// that AppCenter never calls answers E_NOTIMPL.
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;
using static AppCenter.Services.WingetApi;

namespace WingetStub;

[GeneratedComClass]
partial class Inspectable : IInspectable
{
    public void GetIids(out uint count, out nint iids) => throw new NotImplementedException();
    public void GetRuntimeClassName(out nint name) => throw new NotImplementedException();
    public void GetTrustLevel(out int level) => throw new NotImplementedException();
}

[GeneratedComClass]
sealed partial class PackageManager : Inspectable, IPackageManager
{
    /// <summary>Every source of the catalog; none where the catalog cannot be read.</summary>
    public void GetPackageCatalogs(out nint references) =>
        references = Server.Pointer<IVectorViewOfCatalogReference>(new View(
            (Catalog.TryRead()?.Sources ?? []).Select(source => new CatalogReference([source], null, source)),
            typeof(IPackageCatalogReference)));

    public void GetPredefinedPackageCatalog() => throw new NotImplementedException();
    public void GetLocalPackageCatalog() => throw new NotImplementedException();
    public void GetPackageCatalogByName() => throw new NotImplementedException();

    public void CreateCompositePackageCatalog(nint options, out nint reference)
    {
        var composite = Server.Unwrap<CompositeOptions>(options);
        var sources = composite.Catalogs.Items.Cast<CatalogReference>().SelectMany(appended => appended.Sources);
        reference = Server.Pointer<IPackageCatalogReference>(new CatalogReference(sources.ToList(), composite.Behaviour, null));
    }
}

/// <summary>One source (with its <paramref name="info" />), or a composite of several.</summary>
[GeneratedComClass]
sealed partial class CatalogReference(List<Source> sources, int? behaviour, Source? info)
    : Inspectable, IPackageCatalogReference, IPackageCatalogReference3, IPackageCatalogReference4
{
    const int Ok = 0, CatalogError = 1, RemotePackagesFromRemoteCatalogs = 1;

    public List<Source> Sources => sources;

    public void get_IsComposite() => throw new NotImplementedException();
    public void get_Info(out nint value) => value = Server.Pointer<IPackageCatalogInfo>(info is null ? null : new CatalogInfo(info));
    public void ConnectAsync() => throw new NotImplementedException();

    public void Connect(out nint result) =>
        result = Server.Pointer<IConnectResult>(Catalog.TryRead() is null
            ? new ConnectResult(CatalogError, null)
            : new ConnectResult(Ok, new PackageCatalog(sources, behaviour ?? RemotePackagesFromRemoteCatalogs)));

    public void get_SourceAgreements() => throw new NotImplementedException();
    public void get_AcceptSourceAgreements() => throw new NotImplementedException();

    /// <summary>The catalog's sources have no agreements to accept and no index to refresh.</summary>
    public void put_AcceptSourceAgreements(byte value) { }
    public void get_PackageCatalogBackgroundUpdateInterval() => throw new NotImplementedException();
    public void put_PackageCatalogBackgroundUpdateInterval(long ticks) { }
}

[GeneratedComClass]
sealed partial class CatalogInfo(Source source) : Inspectable, IPackageCatalogInfo, IPackageCatalogInfo2
{
    public void get_Id(out nint id) => id = Server.String(source.Id);
    public void get_Name(out nint name) => name = Server.String(source.Name);
    public void get_Type(out nint type) => type = Server.String(source.Type);
    public void get_Explicit(out byte isExplicit) => isExplicit = source.Explicit ? (byte) 1 : (byte) 0;
}

[GeneratedComClass]
sealed partial class ConnectResult(int status, PackageCatalog? catalog) : Inspectable, IConnectResult
{
    public void get_Status(out int value) => value = status;
    public void get_PackageCatalog(out nint value) => value = Server.Pointer<IPackageCatalog>(catalog);
}

/// <summary>
/// A connected catalog: with LocalCatalogs behaviour it finds installed packages, matched to what
/// its sources offer; otherwise it finds what its sources offer.
/// </summary>
[GeneratedComClass]
sealed partial class PackageCatalog(List<Source> sources, int behaviour) : Inspectable, IPackageCatalog
{
    const int Ok = 0, CatalogError = 2, InvalidOptions = 4;
    const int LocalCatalogs = 0, MatchFieldId = 1, MatchEquals = 0;

    public void get_IsComposite() => throw new NotImplementedException();
    public void get_Info() => throw new NotImplementedException();
    public void FindPackagesAsync() => throw new NotImplementedException();

    public void FindPackages(nint options, out nint result)
    {
        var filters = Server.Unwrap<FindOptions>(options).Selectors.Items.Cast<MatchFilter>().ToList();
        result = Server.Pointer<IFindPackagesResult>(Find(Catalog.TryRead(), filters));
    }

    FindResult Find(Catalog? catalog, List<MatchFilter> filters)
    {
        if (catalog is null) return new FindResult(CatalogError, []);
        // Only the Id field with the Equals option is served; any other field or match option ends
        // in InvalidOptions. The real engine also searches other fields, such as name and moniker,
        // with other match options. Only the Selectors are read, unlike the real engine, which
        // also applies its Filters.
        if (filters.Any(filter => filter.Field != MatchFieldId || filter.Option != MatchEquals))
            return new FindResult(InvalidOptions, []);

        var names = sources.Select(source => source.Name).ToHashSet();
        var found = catalog.Packages.Where(package => filters.All(filter => filter.Value == package.Id));
        var packages = behaviour == LocalCatalogs
            ? found.Where(package => package.Installed is not null)
                .Select(package => new CatalogPackage(catalog, package.Id, package.Name,
                    catalog.Entries(package.Id).Where(offer => names.Contains(offer.Source!))))
            : found.Where(package => names.Contains(package.Source!))
                .Select(package => new CatalogPackage(catalog, package.Id, package.Name, [package]));
        return new FindResult(Ok, packages.ToList());
    }
}

[GeneratedComClass]
sealed partial class FindResult(int status, List<CatalogPackage> packages) : Inspectable, IFindPackagesResult
{
    public void get_Status(out int value) => value = status;
    public void get_Matches(out nint matches) =>
        matches = Server.Pointer<IVectorViewOfMatchResult>(new View(packages.Select(package => new MatchResult(package)), typeof(IMatchResult)));
    /// <summary>
    /// This is always 0 here, because no result limit is kept. The real engine reports whether more
    /// packages matched than the ResultLimit let through.
    /// </summary>
    public void get_WasLimitExceeded(out byte exceeded) => exceeded = 0;
}

[GeneratedComClass]
sealed partial class MatchResult(CatalogPackage package) : Inspectable, IMatchResult
{
    public void get_CatalogPackage(out nint value) => value = Server.Pointer<ICatalogPackage>(package);
}

/// <summary>A package with its installed copy, if any, and the versions its offers carry.</summary>
[GeneratedComClass]
sealed partial class CatalogPackage : Inspectable, ICatalogPackage
{
    readonly string _id, _name;
    readonly Package? _installed;
    /// <summary>Each offered version with its offer and its source's id, newest first.</summary>
    readonly List<(Package Offer, string SourceId, string Version)> _available;

    public CatalogPackage(Catalog catalog, string id, string name, IEnumerable<Package> offers)
    {
        (_id, _name) = (id, name);
        _installed = catalog.Entries(id).FirstOrDefault(entry => entry.Installed is not null);
        _available = Catalog.Newest(offers)
            .Select(offered => (offered.Offer, catalog.SourceNamed(offered.Offer.Source)!.Id, offered.Version))
            .ToList();
    }

    public void get_Id(out nint id) => id = Server.String(_id);
    public void get_Name(out nint name) => name = Server.String(_name);

    public void get_InstalledVersion(out nint version) =>
        version = Server.Pointer<IPackageVersionInfo>(_installed is null ? null : new VersionInfo(_installed, _installed.Installed!));

    public void get_AvailableVersions(out nint versions) =>
        versions = Server.Pointer<IVectorViewOfVersionId>(new View(
            _available.Select(offered => new VersionId(offered.SourceId, offered.Version)), typeof(IPackageVersionId)));

    public void get_DefaultInstallVersion(out nint version) =>
        version = Server.Pointer<IPackageVersionInfo>(_available.Count is 0 ? null : new VersionInfo(_available[0].Offer, _available[0].Version));

    public void GetPackageVersionInfo() => throw new NotImplementedException();

    public void get_IsUpdateAvailable(out byte available) =>
        available = _installed is not null && _available.Count > 0 && Catalog.Compare(_installed.Installed!, _available[0].Version) < 0
            ? (byte) 1 : (byte) 0;
}

[GeneratedComClass]
sealed partial class VersionInfo(Package package, string version)
    : Inspectable, IPackageVersionInfo, IPackageVersionInfo2, IPackageVersionInfo4
{
    public void GetMetadata(int field, out nint value) => throw new NotImplementedException();
    public void get_Id(out nint id) => id = Server.String(package.Id);
    public void get_DisplayName(out nint name) => name = Server.String(package.Name);
    public void get_Version(out nint value) => value = Server.String(version);
    public void get_Channel() => throw new NotImplementedException();
    public void get_PackageFamilyNames() => throw new NotImplementedException();
    public void get_ProductCodes() => throw new NotImplementedException();
    public void get_PackageCatalog(out nint catalog) => throw new NotImplementedException();

    /// <summary>Lesser (1), Equal (2) or Greater (3): this version against the other.</summary>
    public void CompareToVersion(nint other, out int result) =>
        result = 2 + Math.Sign(Catalog.Compare(version, Server.Text(other)));

    public void GetCatalogPackageMetadata(out nint metadata) =>
        metadata = Server.Pointer<ICatalogPackageMetadata>(new Metadata(package));

    public void GetCatalogPackageMetadataForLocale() => throw new NotImplementedException();
    public void GetApplicableInstaller(nint options, out nint installer) => throw new NotImplementedException();
}

[GeneratedComClass]
sealed partial class VersionId(string catalogId, string version) : Inspectable, IPackageVersionId
{
    public void get_PackageCatalogId(out nint id) => id = Server.String(catalogId);
    public void get_Version(out nint value) => value = Server.String(version);
    public void get_Channel(out nint channel) => channel = Server.String("");
}

/// <summary>A package's manifest fields; a field the catalog leaves out is the empty string.</summary>
[GeneratedComClass]
sealed partial class Metadata(Package package) : Inspectable, ICatalogPackageMetadata
{
    public void get_Locale(out nint value) => value = Field("locale");
    public void get_Publisher(out nint value) => value = Field("publisher");
    public void get_PublisherUrl(out nint value) => value = Field("publisherUrl");
    public void get_PublisherSupportUrl(out nint value) => value = Field("publisherSupportUrl");
    public void get_PrivacyUrl(out nint value) => value = Field("privacyUrl");
    public void get_Author(out nint value) => value = Field("author");
    public void get_PackageName(out nint value) => value = Server.String(package.Name);
    public void get_PackageUrl(out nint value) => value = Field("packageUrl");
    public void get_License(out nint value) => value = Field("license");
    public void get_LicenseUrl(out nint value) => value = Field("licenseUrl");
    public void get_Copyright(out nint value) => value = Field("copyright");
    public void get_CopyrightUrl(out nint value) => value = Field("copyrightUrl");
    public void get_ShortDescription(out nint value) => value = Field("shortDescription");
    public void get_Description(out nint value) => value = Field("description");
    public void get_Tags(out nint strings) => strings = Server.Pointer<IVectorViewOfString>(new View(package.Tags));
    public void get_Agreements(out nint agreements) =>
        agreements = Server.Pointer<IVectorViewOfAgreement>(new View(package.Agreements, typeof(IPackageAgreement)));
    public void get_Documentations(out nint documentations) =>
        documentations = Server.Pointer<IVectorViewOfDocumentation>(new View(package.Documentation, typeof(IDocumentation)));
    public void get_Icons(out nint icons) => icons = Server.Pointer<IVectorViewOfIcon>(new View(package.Icons, typeof(IIcon)));
    public void get_ReleaseNotes(out nint value) => value = Field("releaseNotes");
    public void get_ReleaseNotesUrl(out nint value) => value = Field("releaseNotesUrl");
    public void get_PurchaseUrl(out nint value) => value = Field("purchaseUrl");
    public void get_InstallationNotes(out nint value) => value = Field("installationNotes");

    nint Field(string name) => Server.String(package.Field(name));
}

/// <summary>
/// Serves every IVectorViewOf… interface, whose slots are the same: each item is handed out as an
/// HSTRING, or as a reference to its <paramref name="itemType" /> interface.
/// </summary>
[GeneratedComClass]
sealed partial class View(IEnumerable<object> items, Type? itemType = null) : Inspectable,
    IVectorViewOfCatalogReference, IVectorViewOfMatchResult, IVectorViewOfString, IVectorViewOfDocumentation,
    IVectorViewOfAgreement, IVectorViewOfVersionId, IVectorViewOfIcon
{
    readonly List<object> _items = items.ToList();

    public void GetAt(uint index, out nint item) =>
        item = _items[(int) index] is string text ? Server.String(text) : Server.Pointer(_items[(int) index], itemType!.GUID);

    public void get_Size(out uint size) => size = (uint) _items.Count;
}

/// <summary>Serves every IVectorOf… interface; the engine reads what is appended to it.</summary>
[GeneratedComClass]
sealed partial class Vector : Inspectable, IVectorOfCatalogReference, IVectorOfMatchFilter
{
    public List<object> Items { get; } = [];

    public void GetAt() => throw new NotImplementedException();
    public void get_Size() => throw new NotImplementedException();
    public void GetView() => throw new NotImplementedException();
    public void IndexOf() => throw new NotImplementedException();
    public void SetAt() => throw new NotImplementedException();
    public void InsertAt() => throw new NotImplementedException();
    public void RemoveAt() => throw new NotImplementedException();
    public void Append(nint item) => Items.Add(Server.Unwrap<object>(item));
}

[GeneratedComClass]
sealed partial class CompositeOptions : Inspectable, ICreateCompositePackageCatalogOptions
{
    public Vector Catalogs { get; } = new();
    public int Behaviour { get; private set; }

    public void get_Catalogs(out nint catalogs) => catalogs = Server.Pointer<IVectorOfCatalogReference>(Catalogs);
    public void get_CompositeSearchBehavior() => throw new NotImplementedException();
    public void put_CompositeSearchBehavior(int behavior) => Behaviour = behavior;
}

[GeneratedComClass]
sealed partial class FindOptions : Inspectable, IFindPackagesOptions
{
    public Vector Selectors { get; } = new();

    public void get_Selectors(out nint selectors) => selectors = Server.Pointer<IVectorOfMatchFilter>(Selectors);
    public void get_Filters(out nint filters) => throw new NotImplementedException();
    public void get_ResultLimit() => throw new NotImplementedException();
    public void put_ResultLimit(uint limit) => throw new NotImplementedException();
}

[GeneratedComClass]
sealed partial class MatchFilter : Inspectable, IPackageMatchFilter
{
    public int Field { get; private set; }
    public int Option { get; private set; }
    public string Value { get; private set; } = "";

    void IPackageMatchFilter.get_Option() => throw new NotImplementedException();
    public void put_Option(int option) => Option = option;
    void IPackageMatchFilter.get_Field() => throw new NotImplementedException();
    public void put_Field(int field) => Field = field;
    void IPackageMatchFilter.get_Value() => throw new NotImplementedException();
    public void put_Value(nint value) => Value = Server.Text(value);
}
