using System.Runtime.InteropServices;

namespace AppCenter.Services.WinRt;

/// <summary>
/// A WinRT string that this side owns: made from a managed string and deleted on Dispose. The
/// engine only reads the strings it is handed, so the caller keeps ownership.
/// </summary>
internal sealed partial class HString : IDisposable
{
    public nint Pointer { get; private set; }

    public HString(string text)
    {
        Marshal.ThrowExceptionForHR(WindowsCreateString(text, (uint) text.Length, out var pointer));
        Pointer = pointer;
    }

    public void Dispose()
    {
        WindowsDeleteString(Pointer);
        Pointer = 0;
    }

    /// <summary>
    /// The text of an HSTRING that the engine handed out and the caller now owns; the HSTRING is
    /// deleted here. A null HSTRING is the empty string.
    /// </summary>
    public static unsafe string Read(nint hstring)
    {
        try
        {
            var buffer = WindowsGetStringRawBuffer(hstring, out var length);
            return new string(buffer, 0, (int) length);
        }
        finally
        {
            WindowsDeleteString(hstring);
        }
    }

    [LibraryImport("combase", StringMarshalling = StringMarshalling.Utf16)]
    private static partial int WindowsCreateString(string text, uint length, out nint hstring);

    [LibraryImport("combase")]
    private static partial int WindowsDeleteString(nint hstring);

    [LibraryImport("combase")]
    private static unsafe partial char* WindowsGetStringRawBuffer(nint hstring, out uint length);
}
