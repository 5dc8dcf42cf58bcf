/*
 * Registers IMapViewOfStoreProduct for COM interop. The marshaller exposes the interface ID and a
 * pointer to a pinned static vtable. The ABI interface adds IInspectable, with all three of its
 * members throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class MapViewOfStoreProductMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IMapViewOfStoreProductAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 229, 198, 170, 219, 164, 97, 136, 92, 181, 216, 58, 62, 22, 28, 62, 74 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IMapViewOfStoreProductAbi : global::AppCenter.Services.StoreListings.IMapViewOfStoreProduct, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly MapViewOfStoreProductVtable Vtable;

    /// <summary>
    /// Any IInspectable call resolved here ends in UnreachableException, so none of the three fills
    /// its out parameters.
    /// </summary>
    void global::AppCenter.Services.WinRt.IInspectable.GetIids(out uint count, out nint iids)
    {
        throw new UnreachableException();
    }

    void global::AppCenter.Services.WinRt.IInspectable.GetRuntimeClassName(out nint name)
    {
        throw new UnreachableException();
    }

    void global::AppCenter.Services.WinRt.IInspectable.GetTrustLevel(out int level)
    {
        throw new UnreachableException();
    }
}
