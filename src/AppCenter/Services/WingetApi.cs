/*
 * Reads package data from winget's COM engine in-process, through source-generated COM interfaces
 * declared here in vtable order. The public entry points are ShowAsync, CheckForUpdatesAsync and
 * IconsAsync. Each one checks the engine is on, then runs its blocking read on the thread pool
 * inside Guarded, which counts consecutive exceptions and turns any exception into Unanswered.
 * Every read starts from Connect, which reuses a cached Session under Gate or builds a new one. A
 * new session holds a package manager, a composite over all non-explicit sources, a composite over
 * the pre-indexed sources only, and a map from catalog id to source name. Searches build engine
 * option objects, follow the returned pointers through the typed wrappers, and read strings
 * through HString helpers.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

namespace AppCenter.Services;

// winget's own engine, in-process, instead of the winget.exe subprocess.
//
// Every answer is an Answer:
//   Answer.Of(value)  a real reading. Of(null) from ShowAsync means that no single
//                     package matched the id exactly.
//   Answer.Unanswered any failure at all, including failing to start at all:
//                     no answer to the question, not a negative one. Two failures
//                     in a row switch the engine off until Reset.
static partial class WingetApi
{
    /// <summary>
    /// Engine values this code compares against or writes. Each is used only as shown: statuses
    /// from Connect and FindPackages, the field and option set on the id filter, the composite
    /// search behaviour, and the result of CompareToVersion.
    /// </summary>
    const int ConnectOk = 0;
    const int FindOk = 0;
    const int MatchFieldId = 1;
    const int MatchOptionEquals = 0;
    const int SearchLocalCatalogs = 0;
    const int SearchRemoteCatalogs = 1;
    const int CompareLesser = 1;

    /// <summary>
    /// Counts consecutive failures. Guarded sets it back to zero after any read that returns
    /// normally, and so does Reset. Interlocked increments it because reads run at the same time on
    /// pool threads.
    /// </summary>
    static int _failures;

    public static bool IsAvailable => _available;
    /// <summary>
    /// Volatile so that a switch-off written on a pool thread is seen by callers on other threads
    /// before they start work. It starts true, so the first call always tries the engine.
    /// </summary>
    static volatile bool _available = true;

    /// <summary>
    /// Formats the last caught exception as its type name, its HResult as eight hex digits, and its
    /// message. For example, HResult -2147467259 prints as 0x80004005.
    /// </summary>
    public static string LastError
    {
        get
        {
            var failure = LastFailure;
            if (failure is null) return null;
            return $"{failure.GetType().Name} 0x{failure.HResult:X8}: {failure.Message}";
        }
    }

    /// <summary>
    /// Set by Guarded on each caught exception and cleared only by Reset. After later successful
    /// calls it still describes the most recent failure.
    /// </summary>
    internal static Exception LastFailure { get; private set; }

    // Reused across calls, but opened afresh once it is older than this.
    static readonly TimeSpan SessionLife = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Guards only the read and write of _session. The slow work of creating and connecting
    /// catalogs happens outside the lock, so a slow connect never blocks other threads from reading
    /// the field.
    /// </summary>
    static readonly object Gate = new();
    /// <summary>
    /// Lets at most four IconsAsync calls into the engine at once. Further callers wait in
    /// WaitAsync and can be cancelled while they wait.
    /// </summary>
    static readonly SemaphoreSlim IconGate = new(4);

    // Pixel size by the engine's icon resolution value.
    static readonly int[] IconPixels = [0, 16, 20, 24, 30, 32, 36, 40, 48, 60, 64, 72, 80, 96, 256];

    // The live session, built by the first call and reused while fresh.
    // Read and written with Gate held.
    static Session _session;

    /// <summary>
    /// A blank id or a switched-off engine returns Unanswered at once, without touching the engine.
    /// Cancelling ct makes WaitAsync throw OperationCanceledException rather than return
    /// Unanswered. The engine call keeps running on its pool thread, and its outcome still updates
    /// the failure count.
    /// </summary>
    public static Task<Answer<WingetManifest>> ShowAsync(string id, CancellationToken ct = default)
    {
        if (!_available || string.IsNullOrWhiteSpace(id)) return Task.FromResult(Answer<WingetManifest>.Unanswered);

        return Task.Run(() => Guarded(() => Show(id)), ct).WaitAsync(ct);
    }

    /// <summary>
    /// Switches the engine back on. It also drops the session, so the next call connects from
    /// scratch.
    /// </summary>
    internal static void Reset()
    {
        Forget();
        _failures = 0;
        _available = true;
        LastFailure = null;
    }

    // A failure drops the session, so the next call connects afresh.
    static Answer<T> Guarded<T>(Func<Answer<T>> read)
    {
        try
        {
            // A read that returns normally counts as a success, even when it returns Unanswered
            // because of a non-OK status. So only exceptions move the count toward the switch-off.
            var answer = read();
            _failures = 0;
            return answer;
        }
        catch (Exception failure)
        {
            Forget();
            // With the threshold of two, one exception gives a count of 1, and a second exception
            // before any success gives 2, which clears _available. A success in between puts the
            // count back to 0.
            if (Interlocked.Increment(ref _failures) >= 2) _available = false;
            LastFailure = failure;
            return Answer<T>.Unanswered;
        }
    }

    static void Forget()
    {
        // Only clears the reference under the lock. A thread that already fetched the old session
        // keeps using it until its call ends.
        lock (Gate) _session = null;
    }

    // Always wrapped by Guarded, whose answer is Unanswered on failure.
    static Answer<WingetManifest> Show(string id)
    {
        // Searches the composite over every non-explicit source for an exact id match, using the
        // session's cached catalog.
        var matches = FindExact(Connect().Sources, id);
        matches.get_Status(out var status);
        // A failed search is no answer at all. That differs from "no package", which is Of(null).
        if (status is not FindOk) return Answer<WingetManifest>.Unanswered;

        matches.get_Matches(out var found);
        var list = WinRt.Com.Wrap<IVectorViewOfMatchResult>(found);
        list.get_Size(out var count);
        // Zero matches and several matches both give Of(null). For example, two results for one id
        // are treated as "no single package".
        if (count is not 1) return Answer<WingetManifest>.Of(null);

        list.GetAt(0, out var result);
        WinRt.Com.Wrap<IMatchResult>(result).get_CatalogPackage(out var packagePointer);
        var catalogPackage = WinRt.Com.Wrap<ICatalogPackage>(packagePointer);
        catalogPackage.get_DefaultInstallVersion(out var version);
        // A match with no default install version has no metadata to read, so the question stays
        // unanswered.
        if (version == IntPtr.Zero) return Answer<WingetManifest>.Unanswered;
        var versionInfo = WinRt.Com.Wrap<IPackageVersionInfo>(version);

        ((IPackageVersionInfo4) versionInfo).GetCatalogPackageMetadata(out var metadataPointer);
        var metadata = WinRt.Com.Wrap<ICatalogPackageMetadata>(metadataPointer);

        // The published package name, else the catalog's name for the package.
        var name = Text(metadata.get_PackageName);
        // Falls back to the catalog's package name only when the published name reads as empty.
        if (name.Length is 0) name = Text(catalogPackage.get_Name);

        // Each field is one getter call on the engine. An exception from any of them escapes to
        // Guarded, so the caller gets either the whole manifest or Unanswered, never a partial
        // one.
        return Answer<WingetManifest>.Of(new WingetManifest(
            Id: Text(catalogPackage.get_Id),
            Name: name,
            Version: Text(versionInfo.get_Version),
            Publisher: Text(metadata.get_Publisher),
            PublisherUrl: Text(metadata.get_PublisherUrl),
            PublisherSupportUrl: Text(metadata.get_PublisherSupportUrl),
            Author: Text(metadata.get_Author),
            Description: Text(metadata.get_Description),
            ShortDescription: Text(metadata.get_ShortDescription),
            Homepage: Text(metadata.get_PackageUrl),
            License: Text(metadata.get_License),
            LicenseUrl: Text(metadata.get_LicenseUrl),
            PrivacyUrl: Text(metadata.get_PrivacyUrl),
            Copyright: Text(metadata.get_Copyright),
            CopyrightUrl: Text(metadata.get_CopyrightUrl),
            ReleaseNotes: Text(metadata.get_ReleaseNotes),
            ReleaseNotesUrl: Text(metadata.get_ReleaseNotesUrl),
            PurchaseUrl: Text(metadata.get_PurchaseUrl),
            InstallationNotes: Text(metadata.get_InstallationNotes),
            Tags: Strings(metadata.get_Tags),
            Documentation: Links(metadata.get_Documentations),
            Agreements: Agreements(metadata.get_Agreements)));
    }

    // An exact match on the package id.
    static IFindPackagesResult FindExact(IPackageCatalog sources, string id)
    {
        // This method owns the options reference and releases it in the outer finally, which runs
        // only after FindPackages has used it.
        var options = Create(Clsid.FindPackagesOptions, typeof(IFindPackagesOptions).GUID);

        try
        {
            // Share adds a reference, so the wrapper and the raw options pointer each own one and
            // both releases balance.
            Share<IFindPackagesOptions>(options).get_Selectors(out var selectors);
            var filters = WinRt.Com.Wrap<IVectorOfMatchFilter>(selectors);
            // The filter is created and configured, then appended as a raw pointer. This method's
            // own reference is released in the inner finally.
            var filter = Create(Clsid.PackageMatchFilter, typeof(IPackageMatchFilter).GUID);

            try
            {
                var request = Share<IPackageMatchFilter>(filter);
                request.put_Field(MatchFieldId);
                request.put_Option(MatchOptionEquals);

                // The HString lives only until the value is set and the filter appended, then it
                // is disposed.
                using (var hstring = new WinRt.HString(id))
                {
                    request.put_Value(hstring.Pointer);
                    filters.Append(filter);
                }
            }
            finally
            {
                Marshal.Release(filter);
            }

            // Runs after the inner finally, so the filter is already in the selectors list that
            // the search reads.
            sources.FindPackages(options, out var result);
            return WinRt.Com.Wrap<IFindPackagesResult>(result);
        }
        finally
        {
            Marshal.Release(options);
        }
    }

    // Every installed package the local catalogs know, with the newest version the
    // sources offer and whether that is an upgrade.
    public static Task<Answer<IReadOnlyList<WingetInstalled>>> CheckForUpdatesAsync(CancellationToken ct = default)
    {
        // No id is needed here, so only the switch-off is checked before the pool thread starts.
        if (!_available) return Task.FromResult(Answer<IReadOnlyList<WingetInstalled>>.Unanswered);

        return Task.Run(() => Guarded(CheckForUpdates), ct).WaitAsync(ct);
    }

    // Always wrapped by Guarded, whose answer is Unanswered on failure.
    static Answer<IReadOnlyList<WingetInstalled>> CheckForUpdates()
    {
        // Only the manager and the source-name map are taken from the session. The local catalog
        // on the next line is composed fresh on every call rather than cached.
        var session = Connect();
        var sources = Compose(session.Manager, SearchLocalCatalogs);

        // The options get no selector, so the search returns every package the local catalogs
        // list.
        var options = Create(Clsid.FindPackagesOptions, typeof(IFindPackagesOptions).GUID);
        // Declared outside the try so the result pointer survives the release of options in the
        // finally.
        nint found;
        try
        {
            sources.FindPackages(options, out found);
        }
        finally
        {
            Marshal.Release(options);
        }

        var matches = WinRt.Com.Wrap<IFindPackagesResult>(found);
        matches.get_Status(out var status);
        if (status is not FindOk) return Answer<IReadOnlyList<WingetInstalled>>.Unanswered;

        matches.get_Matches(out var matchesPointer);
        var list = WinRt.Com.Wrap<IVectorViewOfMatchResult>(matchesPointer);
        list.get_Size(out var size);
        // The engine's unsigned count is cast to int, which sizes the array and bounds the loop.
        var total = (int) size;
        var rows = new WingetInstalled[total];

        // Up to eight rows are read at once. Each iteration writes only its own slot i, so no lock
        // is needed and the row order matches the engine's match order.
        Parallel.For(0, total, new ParallelOptions { MaxDegreeOfParallelism = 8 },
            i =>
            {
                // Parallel.For may run iterations on threads that have not yet set up COM, so each
                // iteration does so before it calls the engine.
                WinRt.Com.Initialize();
                rows[i] = ReadInstalled(list, (uint) i, session.SourceNames);
            });

        // null where the package has no installed version.
        return Answer<IReadOnlyList<WingetInstalled>>.Of(rows.Where(row => row is not null).ToList());
    }

    /// <summary>
    /// Reads one match of the local search into a row. It returns null when the package has no
    /// installed version, and CheckForUpdates then filters those rows out.
    /// </summary>
    static WingetInstalled ReadInstalled(IVectorViewOfMatchResult matches, uint index,
        IReadOnlyDictionary<string, string> sourceNames)
    {
        matches.GetAt(index, out var item);
        WinRt.Com.Wrap<IMatchResult>(item).get_CatalogPackage(out var packagePointer);
        var catalogPackage = WinRt.Com.Wrap<ICatalogPackage>(packagePointer);
        catalogPackage.get_InstalledVersion(out var installedPointer);

        if (installedPointer == IntPtr.Zero) return null; // not really installed - winget skips the row
        var installed = WinRt.Com.Wrap<IPackageVersionInfo>(installedPointer);
        var packageId = Text(catalogPackage.get_Id);
        var name = Text(installed.get_DisplayName);
        var version = Text(installed.get_Version);

        catalogPackage.get_AvailableVersions(out var versions);
        var ranked = WinRt.Com.Wrap<IVectorViewOfVersionId>(versions);
        ranked.get_Size(out var count);

        // No available versions means no known newest version: empty newest version and source,
        // and never an upgrade.
        if (count is 0)
            return new WingetInstalled(packageId, name, version, string.Empty, string.Empty, false);

        // AvailableVersions is ranked, newest first.
        ranked.GetAt(0, out var best);
        var bestId = WinRt.Com.Wrap<IPackageVersionId>(best);
        var bestValue = Text(bestId.get_Version);
        // Looks up the catalog id in the map Connect built, case-insensitively. An id not in the
        // map, such as one from a source left out as explicit, gives an empty source name.
        var source = sourceNames.GetValueOrDefault(Text(bestId.get_PackageCatalogId), string.Empty);

        // The engine does the version comparison; only an installed version lower
        // than the newest one is an upgrade.
        using var otherName = new WinRt.HString(bestValue);
        ((IPackageVersionInfo2) installed).CompareToVersion(otherName.Pointer, out var order);

        // Only CompareLesser marks an upgrade. An installed version equal to or newer than the
        // newest one gives false.
        return new WingetInstalled(packageId, name, version, bestValue, source, order is CompareLesser);
    }

    // The package's icons from the pre-indexed sources. An empty list means none is
    // published; Unanswered is every failure.
    public static async Task<Answer<IReadOnlyList<WingetIcon>>> IconsAsync(string id, CancellationToken ct = default)
    {
        // Returns before waiting on IconGate, so a switched-off engine or a blank id never takes
        // one of the four slots.
        if (!_available || string.IsNullOrWhiteSpace(id)) return Answer<IReadOnlyList<WingetIcon>>.Unanswered;

        // Cancellation while waiting here throws OperationCanceledException. The gate is not
        // entered, so it is not released either.
        await IconGate.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            // Awaited inside the try, so the slot is held until this call either finishes or is
            // cancelled.
            return await Task.Run(() => Guarded(() => Icons(id)), ct).WaitAsync(ct).ConfigureAwait(false);
        }
        finally
        {
            // Runs on success, failure and cancellation alike, freeing the slot for the next
            // waiting caller.
            IconGate.Release();
        }
    }

    // Always wrapped by Guarded, whose answer is Unanswered on failure.
    static Answer<IReadOnlyList<WingetIcon>> Icons(string id)
    {
        // Searches only the pre-indexed sources, through the session's cached composite.
        var matches = FindExact(Connect().Indexed, id);
        matches.get_Status(out var status);
        if (status is not FindOk) return Answer<IReadOnlyList<WingetIcon>>.Unanswered;

        matches.get_Matches(out var found);
        var list = WinRt.Com.Wrap<IVectorViewOfMatchResult>(found);
        list.get_Size(out var matchCount);
        // Unlike Show, no match here means "no icons published", answered with an empty list
        // rather than null.
        if (matchCount is 0) return Answer<IReadOnlyList<WingetIcon>>.Of([]);

        // Takes the first match even when there are several. Show would treat several matches as
        // no single package.
        list.GetAt(0, out var result);
        WinRt.Com.Wrap<IMatchResult>(result).get_CatalogPackage(out var packagePointer);
        WinRt.Com.Wrap<ICatalogPackage>(packagePointer).get_DefaultInstallVersion(out var version);
        // A package without a default install version counts as having no icons, where Show leaves
        // the question unanswered.
        if (version == IntPtr.Zero) return Answer<IReadOnlyList<WingetIcon>>.Of([]);

        ((IPackageVersionInfo4) WinRt.Com.Wrap<IPackageVersionInfo>(version)).GetCatalogPackageMetadata(out var metadataPointer);
        WinRt.Com.Wrap<ICatalogPackageMetadata>(metadataPointer).get_Icons(out var iconsPointer);
        var icons = WinRt.Com.Wrap<IVectorViewOfIcon>(iconsPointer);

        icons.get_Size(out var count);
        // The capacity comes from the engine's count, so the list is sized once.
        var collected = new List<WingetIcon>((int) count);

        for (uint i = 0; i < count; i++)
        {
            icons.GetAt(i, out var item);
            var icon = WinRt.Com.Wrap<IIcon>(item);

            icon.get_FileType(out var fileType);
            icon.get_Resolution(out var resolution);
            icon.get_Theme(out var theme);

            // Unknown file types and themes fall back to the enum default. The uint cast sends
            // negative resolutions past the table's length, so they read 0 like values of 15 and
            // above. For example, resolution 8 gives IconPixels[8] = 48.
            collected.Add(new WingetIcon(
                Url: Text(icon.get_Url),
                Type: Enum.IsDefined((WingetIconType) fileType) ? (WingetIconType) fileType : default,
                Pixels: (uint) resolution < IconPixels.Length ? IconPixels[resolution] : 0,
                Theme: Enum.IsDefined((WingetIconTheme) theme) ? (WingetIconTheme) theme : default));
        }

        return Answer<IReadOnlyList<WingetIcon>>.Of(collected);
    }

    /// <summary>
    /// An immutable snapshot of one connection. Once Connect publishes it, it can be shared by any
    /// number of concurrent reads.
    /// </summary>
    sealed class Session(
        IPackageManager manager,
        IPackageCatalog sources,
        IPackageCatalog indexed,
        IReadOnlyDictionary<string, string> sourceNames,
        long connectedAt)
    {
        /// <summary>
        /// Milliseconds since system start, from Environment.TickCount64.
        /// </summary>
        readonly long _connectedAt = connectedAt;

        public IPackageManager Manager { get; } = manager;

        // The composite over every source that is not explicit.
        public IPackageCatalog Sources { get; } = sources;

        // The pre-indexed sources alone.
        public IPackageCatalog Indexed { get; } = indexed;

        // Source name by catalog id.
        public IReadOnlyDictionary<string, string> SourceNames { get; } = sourceNames;

        /// <summary>
        /// The comparison is strict. A session connected at 1,000,000 ms is still fresh at
        /// 1,299,999 ms, but not at 1,300,000 ms, when exactly five minutes have passed.
        /// </summary>
        public bool IsFresh => Environment.TickCount64 - _connectedAt < SessionLife.TotalMilliseconds;
    }

    /// <summary>
    /// Returns the cached session while it is fresh. Otherwise it builds a new one outside the
    /// lock, so two threads that find it stale at the same moment may each build one. The last to
    /// store it wins, and both sessions work.
    /// </summary>
    static Session Connect()
    {
        lock (Gate)
        {
            var live = _session;
            if (live is not null && live.IsFresh) return live;
        }

        // Sets up COM on the calling pool thread before any engine object is created on it.
        WinRt.Com.Initialize();

        var manager = WinRt.Com.Wrap<IPackageManager>(Create(Clsid.PackageManager, typeof(IPackageManager).GUID));
        // Filled only by the first Compose call, from the sources that pass its checks. Lookups
        // ignore case.
        var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var sources = Compose(manager, SearchRemoteCatalogs, names);
        // The second composite keeps only the pre-indexed sources, so it has no name map.
        var indexedCatalogs = Compose(manager, SearchRemoteCatalogs, indexedOnly: true);
        // The timestamp is taken after both catalogs connect, so the five-minute life counts from
        // a finished connection.
        var session = new Session(manager, sources, indexedCatalogs, names, Environment.TickCount64);

        // Published only after both catalogs connected. If Compose throws, no half-built session
        // is ever stored.
        lock (Gate) _session = session;
        return session;
    }

    /// <summary>
    /// Builds and connects a composite catalog over the manager's sources, skipping explicit ones
    /// and, when indexedOnly is set, any source that is not pre-indexed. When a map is given, it
    /// records each included source's name by id.
    /// </summary>
    static IPackageCatalog Compose(IPackageManager manager, int behaviour, Dictionary<string, string> names = null, bool indexedOnly = false)
    {
        // The options object is owned here and released in the outer finally, after the composite
        // has been created from it.
        var options = Create(Clsid.CreateCompositePackageCatalogOptions, typeof(ICreateCompositePackageCatalogOptions).GUID);

        try
        {
            var compositeOptions = Share<ICreateCompositePackageCatalogOptions>(options);
            compositeOptions.get_Catalogs(out var catalogs);
            var references = WinRt.Com.Wrap<IVectorOfCatalogReference>(catalogs);

            manager.GetPackageCatalogs(out var existing);
            var sources = WinRt.Com.Wrap<IVectorViewOfCatalogReference>(existing);
            sources.get_Size(out var count);

            for (uint i = 0; i < count; i++)
            {
                // Each source reference fetched by GetAt is released in the inner finally. That
                // includes the continue paths, because continue inside the try still runs the
                // finally.
                sources.GetAt(i, out var pointer);

                try
                {
                    var source = Share<IPackageCatalogReference>(pointer);

                    source.get_Info(out var infoPointer);
                    var info = WinRt.Com.Wrap<IPackageCatalogInfo>(infoPointer);

                    // An explicit source is searched only when named, so it stays out.
                    ((IPackageCatalogInfo2) info).get_Explicit(out var isExplicit);
                    // A nonzero byte means explicit.
                    if (isExplicit is not 0) continue;

                    // The type is compared without regard to case, and only when indexedOnly is
                    // set.
                    if (indexedOnly && !string.Equals(Text(info.get_Type),
                        "Microsoft.PreIndexed.Package", StringComparison.OrdinalIgnoreCase)) continue;

                    // TryAdd keeps the first name seen for an id, so a repeated id neither throws
                    // nor replaces it.
                    names?.TryAdd(Text(info.get_Id), Text(info.get_Name));

                    ((IPackageCatalogReference3) source).put_AcceptSourceAgreements(1);

                    // No background update: a search never waits on a source refresh.
                    ((IPackageCatalogReference4) source).put_PackageCatalogBackgroundUpdateInterval(0);

                    // Added only after agreements and the update interval are set on this
                    // reference.
                    references.Append(pointer);
                }
                finally
                {
                    Marshal.Release(pointer);
                }
            }

            // Set after all references are appended. Local and remote composites differ only in
            // this value.
            compositeOptions.put_CompositeSearchBehavior(behaviour);

            // Connecting happens synchronously here, so the whole session build blocks its pool
            // thread.
            manager.CreateCompositePackageCatalog(options, out var reference);
            WinRt.Com.Wrap<IPackageCatalogReference>(reference).Connect(out var connected);
            var result = WinRt.Com.Wrap<IConnectResult>(connected);

            result.get_Status(out var status);
            // A failed connect throws, which Guarded catches to count the failure and drop the
            // session.
            if (status is not ConnectOk)
                throw new InvalidOperationException($"The sources could not be opened (status {status}).");

            result.get_PackageCatalog(out var catalog);
            return WinRt.Com.Wrap<IPackageCatalog>(catalog);
        }
        finally
        {
            Marshal.Release(options);
        }
    }

    /// <summary>
    /// Passes whether the process runs elevated as the third argument of WinRt.Com.Create.
    /// </summary>
    static nint Create(Guid clsid, Guid iid) =>
        WinRt.Com.Create(clsid, iid, Environment.IsPrivilegedProcess);

    static T Share<T>(nint pointer) where T : class
    {
        // The caller keeps its own reference and releases it; the wrapper takes
        // another.
        Marshal.AddRef(pointer);
        return WinRt.Com.Wrap<T>(pointer);
    }

    /// <summary>
    /// Calls one getter that has a single out pointer and reads the result as an HString. This lets
    /// any string property be passed as a method group.
    /// </summary>
    static string Text(Getter get)
    {
        get(out var value);
        return WinRt.HString.Read(value);
    }

    /// <summary>
    /// Copies a string vector into a list in the engine's order, sized from its count.
    /// </summary>
    static List<string> Strings(Getter get)
    {
        get(out var pointer);
        var vector = WinRt.Com.Wrap<IVectorViewOfString>(pointer);
        vector.get_Size(out var count);
        var strings = new List<string>((int) count);

        for (uint i = 0; i < count; i++)
        {
            vector.GetAt(i, out var item);
            strings.Add(WinRt.HString.Read(item));
        }

        return strings;
    }

    /// <summary>
    /// Copies documentation entries into label and URL pairs, keeping the engine's order.
    /// </summary>
    static List<WingetLink> Links(Getter get)
    {
        get(out var pointer);
        var vector = WinRt.Com.Wrap<IVectorViewOfDocumentation>(pointer);
        vector.get_Size(out var count);
        var links = new List<WingetLink>((int) count);

        for (uint i = 0; i < count; i++)
        {
            vector.GetAt(i, out var item);
            var documentation = WinRt.Com.Wrap<IDocumentation>(item);
            links.Add(new WingetLink(Text(documentation.get_DocumentLabel), Text(documentation.get_DocumentUrl)));
        }

        return links;
    }

    /// <summary>
    /// Copies agreements into label, text and URL triples, keeping the engine's order.
    /// </summary>
    static List<WingetAgreement> Agreements(Getter get)
    {
        get(out var pointer);
        var vector = WinRt.Com.Wrap<IVectorViewOfAgreement>(pointer);
        vector.get_Size(out var count);
        var agreements = new List<WingetAgreement>((int) count);

        for (uint i = 0; i < count; i++)
        {
            vector.GetAt(i, out var item);
            var agreement = WinRt.Com.Wrap<IPackageAgreement>(item);
            agreements.Add(new WingetAgreement(Text(agreement.get_Label), Text(agreement.get_Text), Text(agreement.get_Url)));
        }

        return agreements;
    }

    /// <summary>
    /// Matches the shape of the getters above, so methods such as metadata.get_Tags bind to Text,
    /// Strings, Links and Agreements.
    /// </summary>
    delegate void Getter(out nint value);

    /// <summary>
    /// Class ids passed to Create to make the engine's objects.
    /// </summary>
    static class Clsid
    {
        public static readonly Guid PackageManager = new("C53A4F16-787E-42A4-B304-29EFFB4BF597");

        public static readonly Guid CreateCompositePackageCatalogOptions = new("526534B8-7E46-47C8-8416-B1685C327D37");
        public static readonly Guid FindPackagesOptions = new("572DED96-9C60-4526-8F92-EE7D91D38C1A");
        public static readonly Guid PackageMatchFilter = new("D02C9DAF-99DC-429C-B503-4E504E4AB000");
    }

    // The Microsoft.Management.Deployment interfaces in vtable order; slots that are
    // never called keep their place without parameters.
    [Guid("B375E3B9-F2E0-5C93-87A7-B67497F7E593")]
    [GeneratedComInterface]
    internal partial interface IPackageManager : IInspectable
    {
        void GetPackageCatalogs(out IntPtr references);
        void GetPredefinedPackageCatalog();
        void GetLocalPackageCatalog();
        void GetPackageCatalogByName();
        /// <summary>
        /// This must stay the fifth method. The three parameterless slots before it exist only to
        /// keep it at the right offset.
        /// </summary>
        void CreateCompositePackageCatalog(IntPtr options, out IntPtr reference);
    }

    [Guid("84354608-3C95-55F0-8836-78ADA3D2C203")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalogReference : IInspectable
    {
        void get_IsComposite();
        void get_Info(out IntPtr info);
        void ConnectAsync();
        /// <summary>
        /// Connect must stay fourth, after the placeholder ConnectAsync slot.
        /// </summary>
        void Connect(out IntPtr result);
    }

    [Guid("10FD6007-DA3D-529C-A917-9138AAE34C2E")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalogReference3 : IInspectable
    {
        void get_SourceAgreements();
        void get_AcceptSourceAgreements();
        void put_AcceptSourceAgreements(byte value);
    }

    [Guid("12C6B72D-F7F6-501E-9CD2-DCD8B641A3AA")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalogReference4 : IInspectable
    {
        void get_PackageCatalogBackgroundUpdateInterval();
        /// <summary>
        /// Must follow the getter slot, because the setter's position decides which engine method
        /// is called.
        /// </summary>
        void put_PackageCatalogBackgroundUpdateInterval(long ticks);
    }

    [Guid("FAAAA46D-78F2-5567-B228-A7A6385EAED8")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalogInfo : IInspectable
    {
        void get_Id(out IntPtr id);
        void get_Name(out IntPtr name);
        void get_Type(out IntPtr type);
    }

    [Guid("AE6FB7DB-40FD-52EC-BD01-86A06681AFC3")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalogInfo2 : IInspectable
    {
        void get_Explicit(out byte isExplicit);
    }

    [Guid("7E9BD693-9A94-5EC9-8EAF-70A8156B873D")]
    [GeneratedComInterface]
    internal partial interface IConnectResult : IInspectable
    {
        void get_Status(out int status);
        void get_PackageCatalog(out IntPtr catalog);
    }

    [Guid("036A0492-9532-54E2-84A0-B4418E4403B4")]
    [GeneratedComInterface]
    internal partial interface IPackageCatalog : IInspectable
    {
        void get_IsComposite();
        void get_Info();
        void FindPackagesAsync();
        /// <summary>
        /// FindPackages is the fourth slot, after three placeholders.
        /// </summary>
        void FindPackages(IntPtr options, out IntPtr result);
    }

    [Guid("21ABAA76-089D-51C5-A745-C85EEFE70116")]
    [GeneratedComInterface]
    internal partial interface ICreateCompositePackageCatalogOptions : IInspectable
    {
        void get_Catalogs(out IntPtr catalogs);
        void get_CompositeSearchBehavior();
        void put_CompositeSearchBehavior(int behavior);
    }

    [Guid("A5270EDD-7DA7-57A3-BACE-F2593553561F")]
    [GeneratedComInterface]
    internal partial interface IFindPackagesOptions : IInspectable
    {
        void get_Selectors(out IntPtr selectors);
        void get_Filters(out IntPtr filters);
        void get_ResultLimit();
        void put_ResultLimit(uint limit);
    }

    [Guid("D981ECA3-4DE5-5AD7-967A-698C7D60FC3B")]
    [GeneratedComInterface]
    internal partial interface IPackageMatchFilter : IInspectable
    {
        void get_Option();
        void put_Option(int option);
        void get_Field();
        void put_Field(int field);
        void get_Value();
        /// <summary>
        /// The setters sit between placeholder getters, so the order of all six lines decides which
        /// property each call writes.
        /// </summary>
        void put_Value(IntPtr value);
    }

    [Guid("8760DC7A-A46B-5511-9986-826F8B0A0941")]
    [GeneratedComInterface]
    internal partial interface IFindPackagesResult : IInspectable
    {
        void get_Status(out int status);
        void get_Matches(out IntPtr matches);
        void get_WasLimitExceeded(out byte exceeded);
    }

    [Guid("5500B7AE-25EB-5CD4-8FBB-9D1CB23B5696")]
    [GeneratedComInterface]
    internal partial interface IMatchResult : IInspectable
    {
        void get_CatalogPackage(out IntPtr package);
    }

    [Guid("7ACEAB52-4735-53D5-8FD1-8CF7F64838DC")]
    [GeneratedComInterface]
    internal partial interface ICatalogPackage : IInspectable
    {
        void get_Id(out IntPtr id);
        void get_Name(out IntPtr name);
        void get_InstalledVersion(out IntPtr version);
        void get_AvailableVersions(out IntPtr versions);
        void get_DefaultInstallVersion(out IntPtr version);
        void GetPackageVersionInfo();
        void get_IsUpdateAvailable(out byte available);
    }

    [Guid("13202AE0-8F11-58DD-A91C-917DF75C6DC0")]
    [GeneratedComInterface]
    internal partial interface IPackageVersionInfo : IInspectable
    {
        void GetMetadata(int field, out IntPtr value);
        void get_Id(out IntPtr id);
        void get_DisplayName(out IntPtr name);
        void get_Version(out IntPtr version);
        void get_Channel();
        void get_PackageFamilyNames();
        void get_ProductCodes();
        void get_PackageCatalog(out IntPtr catalog);
    }

    [Guid("69BE5693-63B7-52D5-A66D-C3FC132C1C9B")]
    [GeneratedComInterface]
    internal partial interface IPackageVersionInfo2 : IInspectable
    {
        void CompareToVersion(IntPtr version, out int result);
    }

    [Guid("75A4B385-EE41-5607-A6C3-EB4DCB348093")]
    [GeneratedComInterface]
    internal partial interface IPackageVersionId : IInspectable
    {
        void get_PackageCatalogId(out IntPtr id);
        void get_Version(out IntPtr version);
        void get_Channel(out IntPtr channel);
    }

    [Guid("80A48D20-594B-576A-B40E-4188EA373198")]
    [GeneratedComInterface]
    internal partial interface IPackageVersionInfo4 : IInspectable
    {
        void GetCatalogPackageMetadata(out IntPtr metadata);
        void GetCatalogPackageMetadataForLocale();
        void GetApplicableInstaller(IntPtr options, out IntPtr installer);
    }

    [Guid("FFD4E24F-5ADD-5728-A9C0-D8803622A753")]
    [GeneratedComInterface]
    internal partial interface ICatalogPackageMetadata : IInspectable
    {
        void get_Locale(out IntPtr value);
        void get_Publisher(out IntPtr value);
        void get_PublisherUrl(out IntPtr value);
        void get_PublisherSupportUrl(out IntPtr value);
        void get_PrivacyUrl(out IntPtr value);
        void get_Author(out IntPtr value);
        void get_PackageName(out IntPtr value);
        void get_PackageUrl(out IntPtr value);
        void get_License(out IntPtr value);
        void get_LicenseUrl(out IntPtr value);
        void get_Copyright(out IntPtr value);
        void get_CopyrightUrl(out IntPtr value);
        void get_ShortDescription(out IntPtr value);
        void get_Description(out IntPtr value);
        void get_Tags(out IntPtr strings);
        void get_Agreements(out IntPtr agreements);
        void get_Documentations(out IntPtr documentations);
        void get_Icons(out IntPtr icons);
        void get_ReleaseNotes(out IntPtr value);
        void get_ReleaseNotesUrl(out IntPtr value);
        void get_PurchaseUrl(out IntPtr value);
        void get_InstallationNotes(out IntPtr value);
    }

    [Guid("2E8D35DD-7677-583C-836D-FF52EBBFF39A")]
    [GeneratedComInterface]
    internal partial interface IDocumentation : IInspectable
    {
        void get_DocumentLabel(out IntPtr label);
        void get_DocumentUrl(out IntPtr url);
    }

    [Guid("077C0159-5516-5920-9E8E-F15704224C42")]
    [GeneratedComInterface]
    internal partial interface IPackageAgreement : IInspectable
    {
        void get_Label(out IntPtr label);
        void get_Text(out IntPtr text);
        void get_Url(out IntPtr url);
    }

    [Guid("B82BD1FA-E49A-5AD4-96F9-827B46E735A4")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfCatalogReference : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("40748917-9F09-540A-B286-F3E291F19D5C")]
    [GeneratedComInterface]
    internal partial interface IVectorOfCatalogReference : IInspectable
    {
        void GetAt();
        void get_Size();
        void GetView();
        void IndexOf();
        void SetAt();
        void InsertAt();
        void RemoveAt();
        /// <summary>
        /// Seven placeholder slots put Append eighth, where the vector's append method sits.
        /// </summary>
        void Append(IntPtr item);
    }

    [Guid("C7F2899B-D2B8-5EEA-A4F2-B637D1B2B792")]
    [GeneratedComInterface]
    internal partial interface IVectorOfMatchFilter : IInspectable
    {
        void GetAt();
        void get_Size();
        void GetView();
        void IndexOf();
        void SetAt();
        void InsertAt();
        void RemoveAt();
        /// <summary>
        /// The same layout as the catalog-reference vector, so Append is eighth here too.
        /// </summary>
        void Append(IntPtr item);
    }

    [Guid("1D883FEA-7C0B-5F4B-B3FA-0CFD50D09FAB")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfMatchResult : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("2F13C006-A03A-5F69-B090-75A43E33423E")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfString : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("99E04C3C-19FE-540B-894F-AA33A16B3C72")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfDocumentation : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("83ED4BDF-C17C-543B-9EEB-58063C31D0C5")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfAgreement : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("80E3FFEC-CB53-52D8-9BC7-005BA4634695")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfVersionId : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }

    [Guid("90D54C45-4F49-5CE7-8337-1F150D853A32")]
    [GeneratedComInterface]
    internal partial interface IIcon : IInspectable
    {
        void get_Url(out IntPtr url);
        /// <summary>
        /// The file type, resolution and theme come back as raw integers, and Icons maps and
        /// range-checks them.
        /// </summary>
        void get_FileType(out int type);
        void get_Resolution(out int resolution);
        void get_Theme(out int theme);
    }

    [Guid("CD4CCBDF-4A82-50F6-BFBB-AA0B8DD8BECA")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfIcon : IInspectable
    {
        void GetAt(uint index, out IntPtr item);
        void get_Size(out uint size);
    }
}
