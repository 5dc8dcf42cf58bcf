/*
 * Declares the interop pieces for IStoreProductResult. A marshaller supplies the interface ID and
 * vtable address that IIUnknownInterfaceType requires. A dynamically castable ABI interface stubs
 * IInspectable with throws.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class StoreProductResultMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IStoreProductResultAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 115, 79, 103, 183, 135, 60, 225, 78, 130, 1, 244, 40, 53, 155, 211, 175 });
}

/// <summary>
/// This attribute lets an IDynamicInterfaceCastable object route IStoreProductResult calls through
/// this interface.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IStoreProductResultAbi : global::AppCenter.Services.StoreListings.IStoreProductResult, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly StoreProductResultVtable Vtable;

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
