using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace AppCenter.Services.WinRt;

/// <summary>
/// The base of every WinRT interface: IUnknown's three slots, then these three. The winget
/// interfaces derive from it so that their own methods land in the slots after it.
/// </summary>
[Guid("AF86E2E0-B12D-4C6A-9C5A-D7AA65101E90")]
[GeneratedComInterface]
internal partial interface IInspectable
{
    void GetIids(out uint count, out nint iids);
    void GetRuntimeClassName(out nint name);
    void GetTrustLevel(out int level);
}
