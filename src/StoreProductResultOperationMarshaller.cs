/*
 * Bridges IStoreProductResultOperation to COM. The marshaller gives the interface ID and the fixed
 * vtable address. The ABI interface adds two native entry points for the Completed accessors. Each
 * entry point resolves the managed object from the COM this pointer, calls the accessor and
 * returns 0, or the thrown exception's HResult.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class StoreProductResultOperationMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IStoreProductResultOperationAbi.Vtable);
        }
    }

    /// <summary>
    /// Guid(byte[]) requires exactly 16 bytes, with the first eight read as little-endian fields.
    /// </summary>
    public static Guid Iid { get; } = new Guid(new byte[] { 107, 232, 97, 158, 251, 106, 174, 80, 175, 193, 197, 159, 84, 81, 8, 221 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IStoreProductResultOperationAbi : global::AppCenter.Services.StoreListings.IStoreProductResultOperation, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly StoreProductResultOperationVtable Vtable;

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

    /// <summary>
    /// Native code calls this through an unmanaged function pointer using the member-function
    /// convention, so managed code cannot call it directly.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_put_Completed(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            // Everything put_Completed receives comes from the object resolved here; the native
            // this pointer is the only input.
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProductResultOperation>(__this_native);
            ___this.put_Completed();
            __result = 0;
        }
        catch (Exception __exception)
        {
            // The exception is turned into its HResult instead of crossing the native boundary,
            // which would end the process.
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Mirrors ABI_put_Completed for get_Completed; the getter's result is dropped and only the
    /// status code returns.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_Completed(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProductResultOperation>(__this_native);
            ___this.get_Completed();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }
}
