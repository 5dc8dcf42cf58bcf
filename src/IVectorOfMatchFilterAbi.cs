using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AppCenter.Services.WinRt;
using static AppCenter.Services.WingetApi;

/// <summary>
/// The castable view of the match-filter list that <see cref="VectorOfMatchFilterMarshaller" />
/// pairs with that list's interface ID.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IVectorOfMatchFilterAbi : IVectorOfMatchFilter, IInspectable {
    [FixedAddressValueType]
    public static readonly VectorOfMatchFilterVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}
