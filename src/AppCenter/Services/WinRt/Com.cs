using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace AppCenter.Services.WinRt;

/// <summary>
/// The few COM calls the winget client needs: joining the apartment, creating winget's objects
/// and wrapping the pointers it hands back. A failed HRESULT throws, so that the caller's guard
/// counts it as a failure.
/// </summary>
internal static partial class Com
{
    const uint MultiThreaded = 0x0;
    const uint LocalServer = 0x4;
    /// <summary>The thread is already in another apartment, where COM still works.</summary>
    const int ChangedMode = unchecked((int) 0x80010106);

    /// <summary>One wrapper factory for the whole process, so each object is wrapped alike.</summary>
    static readonly StrategyBasedComWrappers Wrappers = new();

    /// <summary>Joins the calling thread to the multithreaded apartment; safe to repeat.</summary>
    public static void Initialize()
    {
        var result = CoInitializeEx(0, MultiThreaded);
        if (result != ChangedMode) Marshal.ThrowExceptionForHR(result);
    }

    /// <summary>
    /// Creates one of winget's objects in its out-of-process server. The server refuses
    /// CoCreateInstance from an elevated process, which goes through winget's own activation
    /// export instead. The caller owns the returned reference.
    /// </summary>
    public static nint Create(Guid clsid, Guid iid, bool elevated)
    {
        nint instance;
        var result = elevated
            ? WinGetServerManualActivation_CreateInstance(clsid, iid, 0, out instance)
            : CoCreateInstance(clsid, 0, LocalServer, iid, out instance);
        Marshal.ThrowExceptionForHR(result);
        return instance;
    }

    /// <summary>
    /// A managed view of the object behind the pointer. The wrapper takes over the reference it
    /// is handed: the caller must not release the pointer again.
    /// </summary>
    public static T Wrap<T>(nint pointer) where T : class
    {
        var wrapper = (T) Wrappers.GetOrCreateObjectForComInstance(pointer, CreateObjectFlags.UniqueInstance);
        Marshal.Release(pointer);
        return wrapper;
    }

    [LibraryImport("combase")]
    private static partial int CoInitializeEx(nint reserved, uint coinit);

    [LibraryImport("combase")]
    private static partial int CoCreateInstance(in Guid clsid, nint outer, uint context, in Guid iid, out nint instance);

    [LibraryImport("winrtact")]
    private static partial int WinGetServerManualActivation_CreateInstance(in Guid clsid, in Guid iid, uint flags, out nint instance);
}
