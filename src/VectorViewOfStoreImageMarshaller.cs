/*
 * Presents IVectorViewOfStoreImage to COM. A marshaller holds the interface ID and a pointer to
 * the static vtable. A dynamically castable ABI interface makes each IInspectable member throw
 * UnreachableException.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class VectorViewOfStoreImageMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IVectorViewOfStoreImageAbi.Vtable);
        }
    }

    /// <summary>
    /// Reordering or dropping any of these 16 bytes changes the ID or makes the Guid constructor
    /// throw.
    /// </summary>
    public static Guid Iid { get; } = new Guid(new byte[] { 206, 234, 28, 126, 189, 130, 179, 93, 143, 53, 155, 240, 200, 142, 248, 57 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IVectorViewOfStoreImageAbi : global::AppCenter.Services.StoreListings.IVectorViewOfStoreImage, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly VectorViewOfStoreImageVtable Vtable;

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
