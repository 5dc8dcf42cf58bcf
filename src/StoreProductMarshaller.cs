/*
 * Ties IStoreProduct to COM. StoreProductMarshaller reports the interface ID and the fixed address
 * of IStoreProductAbi.Vtable. IStoreProductAbi adds five native entry points, one per property
 * getter. Each entry point recovers the managed IStoreProduct from the COM this pointer and calls
 * the getter. It then returns 0, or the HResult of any exception thrown. The IInspectable members
 * of the ABI interface all throw UnreachableException.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class StoreProductMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            return (void**)Unsafe.AsPointer(in IStoreProductAbi.Vtable);
        }
    }

    /// <summary>
    /// Must stay exactly 16 bytes, or the Guid constructor throws while the type is being
    /// initialised.
    /// </summary>
    public static Guid Iid { get; } = new Guid(new byte[] { 82, 44, 14, 50, 96, 215, 10, 69, 164, 43, 103, 209, 233, 1, 172, 144 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IStoreProductAbi : global::AppCenter.Services.StoreListings.IStoreProduct, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly StoreProductVtable Vtable;

    /// <summary>
    /// Reached only by throwing: each IInspectable member here raises UnreachableException.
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

    /// <summary>
    /// Native code calls this with the member-function convention through an unmanaged function
    /// pointer; managed code cannot invoke it directly.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_Language(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        // Holds 0 (S_OK) unless the catch replaces it.
        int __result = 0;
        try
        {
            // GetInstance turns the dispatch pointer back into the managed IStoreProduct it wraps.
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProduct>(__this_native);
            // The getter's value is discarded; the entry point takes no out parameter to carry it
            // back.
            ___this.get_Language();
            __result = 0;
        }
        catch (Exception __exception)
        {
            // Exceptions must not leave an UnmanagedCallersOnly method, so each is reduced to its
            // HResult; an ArgumentNullException, for instance, gives E_POINTER, 0x80004003.
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Uses the same pattern as ABI_get_Language, calling get_Description.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_Description(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProduct>(__this_native);
            ___this.get_Description();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Calls get_ProductKind; it returns 0 on a normal return, or the exception's HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_ProductKind(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProduct>(__this_native);
            ___this.get_ProductKind();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// A failure in GetInstance is also caught, because it runs inside the try.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_HasDigitalDownload(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProduct>(__this_native);
            ___this.get_HasDigitalDownload();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// The last getter wrapper; it has the same 0-or-HResult contract.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_get_Keywords(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IStoreProduct>(__this_native);
            ___this.get_Keywords();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }
}
