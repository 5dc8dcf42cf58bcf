/*
 * Describes how IIterableOfString is presented to COM. A marshaller holds the interface ID and
 * vtable pointer that IIUnknownInterfaceType requires. It is paired with a dynamically castable
 * ABI interface whose inherited IInspectable methods throw UnreachableException.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class IterableOfStringMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IIterableOfStringAbi.Vtable);
        }
    }

    /// <summary>
    /// The Guid(byte[]) constructor needs exactly 16 bytes and reads the first three fields
    /// little-endian, so reordering these bytes changes the ID.
    /// </summary>
    public static Guid Iid { get; } = new Guid(new byte[] { 193, 199, 252, 226, 252, 59, 11, 90, 178, 176, 114, 231, 105, 209, 203, 126 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IIterableOfStringAbi : global::AppCenter.Services.StoreListings.IIterableOfString, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly IterableOfStringVtable Vtable;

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
