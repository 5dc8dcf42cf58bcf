/*
 * Supplies the COM identity of IStoreImage. The marshaller returns its interface ID and the
 * address of IStoreImageAbi.Vtable. The ABI interface inherits IInspectable and makes each of its
 * members throw.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class StoreImageMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            // Unsafe.AsPointer on the [FixedAddressValueType] field yields an address that stays
            // put, so callers may keep it.
            return (void**)Unsafe.AsPointer(in IStoreImageAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 72, 210, 31, 8, 180, 173, 100, 75, 169, 147, 120, 71, 137, 146, 110, 213 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IStoreImageAbi : global::AppCenter.Services.StoreListings.IStoreImage, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly StoreImageVtable Vtable;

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
