// Stand-in for winget's engine, the Windows Package Manager COM server: it registers with the
// native stand-in and serves winget's classes as real COM objects.
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

/// <summary>
/// Puts the engine stand-in in place before a program's own code runs, when the program is started
/// with DOTNET_STARTUP_HOOKS naming this assembly. A test calls it directly.
/// </summary>
public static class StartupHook
{
    public static void Initialize() => WingetStub.Server.Register();
}

namespace WingetStub
{
    /// <summary>The engine's class factory, and what its objects share.</summary>
    static unsafe partial class Server
    {
        const int ClassNotRegistered = unchecked((int) 0x80040154);

        /// <summary>The stand-in's own wrappers: its objects reach the client through real vtables.</summary>
        static readonly StrategyBasedComWrappers Wrappers = new();

        static readonly Dictionary<Guid, Func<object>> Classes = new()
        {
            [new("C53A4F16-787E-42A4-B304-29EFFB4BF597")] = () => new PackageManager(),
            [new("526534B8-7E46-47C8-8416-B1685C327D37")] = () => new CompositeOptions(),
            [new("572DED96-9C60-4526-8F92-EE7D91D38C1A")] = () => new FindOptions(),
            [new("D02C9DAF-99DC-429C-B503-4E504E4AB000")] = () => new MatchFilter(),
        };

        public static void Register() => WinGetStub_RegisterServer(&Activate);

        [UnmanagedCallersOnly]
        static int Activate(Guid* clsid, Guid* iid, nint* instance)
        {
            if (!Classes.TryGetValue(*clsid, out var create)) return ClassNotRegistered;
            var unknown = Wrappers.GetOrCreateComInterfaceForObject(create(), CreateComInterfaceFlags.None);
            var result = Marshal.QueryInterface(unknown, *iid, out *instance);
            Marshal.Release(unknown);
            return result;
        }

        /// <summary>A reference to the object's interface T, which the caller owns.</summary>
        public static nint Pointer<T>(object? item) => Pointer(item, typeof(T).GUID);

        /// <summary>A reference to the object's interface <paramref name="iid" />, which the caller owns.</summary>
        public static nint Pointer(object? item, Guid iid)
        {
            if (item is null) return 0;
            var unknown = Wrappers.GetOrCreateComInterfaceForObject(item, CreateComInterfaceFlags.None);
            Marshal.ThrowExceptionForHR(Marshal.QueryInterface(unknown, iid, out var pointer));
            Marshal.Release(unknown);
            return pointer;
        }

        /// <summary>The stand-in's own object behind a pointer that the client handed back.</summary>
        public static T Unwrap<T>(nint pointer) =>
            (T) Wrappers.GetOrCreateObjectForComInstance(pointer, CreateObjectFlags.Unwrap);

        /// <summary>A new HSTRING, which the caller owns and deletes.</summary>
        public static nint String(string? text) => new AppCenter.Services.WinRt.HString(text ?? "").Pointer;

        /// <summary>The text of an HSTRING that stays the caller's.</summary>
        public static string Text(nint hstring)
        {
            var buffer = WindowsGetStringRawBuffer(hstring, out var length);
            return new string(buffer, 0, (int) length);
        }

        [LibraryImport("combase")]
        private static partial void WinGetStub_RegisterServer(delegate* unmanaged<Guid*, Guid*, nint*, int> activation);

        [LibraryImport("combase")]
        private static partial char* WindowsGetStringRawBuffer(nint hstring, out uint length);
    }
}
