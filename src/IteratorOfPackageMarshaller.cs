/*
 * Pairs IIteratorOfPackage with its COM identity. IteratorOfPackageMarshaller returns the
 * interface ID and the fixed address of IIteratorOfPackageAbi.Vtable, while the ABI interface
 * stubs out IInspectable.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class IteratorOfPackageMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IIteratorOfPackageAbi.Vtable);
        }
    }

    public static Guid Iid { get; } = new Guid(new byte[] { 105, 240, 23, 2, 92, 2, 230, 94, 168, 127, 231, 130, 227, 182, 35, 174 });
}

/// <summary>
/// This attribute lets an object that implements IDynamicInterfaceCastable answer calls to
/// IIteratorOfPackage through this interface's bodies.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IIteratorOfPackageAbi : global::AppCenter.Services.StoreListings.IIteratorOfPackage, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly IteratorOfPackageVtable Vtable;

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
