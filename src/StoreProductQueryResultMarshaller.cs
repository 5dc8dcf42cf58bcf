/*
 * Provides the COM identity for IStoreProductQueryResult. The marshaller hands over the interface
 * ID and a pointer to a pinned static vtable. The ABI interface supplies IInspectable members that
 * only throw.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class StoreProductQueryResultMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            // [FixedAddressValueType] on the field is what keeps this pointer valid once returned.
            return (void**)Unsafe.AsPointer(in IStoreProductQueryResultAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 197, 230, 5, 216, 86, 212, 246, 79, 128, 73, 144, 118, 213, 22, 95, 115 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IStoreProductQueryResultAbi : global::AppCenter.Services.StoreListings.IStoreProductQueryResult, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly StoreProductQueryResultVtable Vtable;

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
