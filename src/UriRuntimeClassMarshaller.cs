/*
 * Supplies the COM identity of IUriRuntimeClass. The marshaller returns the interface ID and the
 * pinned vtable address from IUriRuntimeClassAbi. Each IInspectable member of that interface
 * throws.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class UriRuntimeClassMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            // Because the static vtable carries [FixedAddressValueType], this address does not
            // change for the life of the process.
            return (void**)Unsafe.AsPointer(in IUriRuntimeClassAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 87, 94, 54, 158, 178, 72, 96, 65, 149, 111, 199, 56, 81, 32, 187, 252 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IUriRuntimeClassAbi : global::AppCenter.Services.StoreListings.IUriRuntimeClass, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly UriRuntimeClassVtable Vtable;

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
