/*
 * Gives the interop layer the COM identity of IIterableOfPackage. The marshaller class supplies a
 * 16-byte interface ID and a pointer to the static vtable owned by the ABI interface. Every
 * IInspectable member of that interface throws.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class IterableOfPackageMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            // The vtable field is [FixedAddressValueType], so its address never moves and this raw
            // pointer stays valid after it is returned.
            return (void**)Unsafe.AsPointer(in IIterableOfPackageAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 167, 106, 173, 105, 73, 12, 39, 95, 165, 235, 239, 77, 89, 70, 123, 109 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IIterableOfPackageAbi : global::AppCenter.Services.StoreListings.IIterableOfPackage, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly IterableOfPackageVtable Vtable;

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
