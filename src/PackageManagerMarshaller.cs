/*
 * Connects IPackageManager to COM in two halves. PackageManagerMarshaller gives the interop layer
 * the interface ID and the address of the static vtable owned by IPackageManagerAbi.
 * IPackageManagerAbi is a dynamically castable implementation whose IInspectable members throw,
 * and it also holds fourteen native entry points. Each entry point takes only the COM this
 * pointer, recovers the managed IPackageManager behind it and calls the matching parameterless
 * method. It then reports the outcome as an HRESULT: 0 on return, or the exception's HResult on
 * throw. The entry points share no state and need no call order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

internal class PackageManagerMarshaller : IIUnknownInterfaceType
{
    public static unsafe void** ManagedVirtualMethodTable
    {
        get
        {
            // Valid for the life of the process because [FixedAddressValueType] keeps the static
            // vtable from being moved by the garbage collector.
            return (void**)Unsafe.AsPointer(in IPackageManagerAbi.Vtable);
        }
    }

    /// <summary>
    /// Guid(byte[]) throws unless given exactly 16 bytes; the first eight are read as little-endian
    /// fields.
    /// </summary>
    public static Guid Iid { get; } = new Guid(new byte[] { 101, 75, 125, 154, 143, 94, 199, 79, 162, 229, 127, 105, 37, 203, 139, 83 });
}

[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageManagerAbi : global::AppCenter.Services.StoreListings.IPackageManager, global::AppCenter.Services.WinRt.IInspectable
{
    [FixedAddressValueType]
    public static readonly PackageManagerVtable Vtable;

    /// <summary>
    /// The three IInspectable members only throw UnreachableException, so reaching any of them
    /// through this interface raises that exception.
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
    /// Native code reaches this through an unmanaged function pointer using the member-function
    /// convention, with the dispatch pointer as this; managed code cannot call it directly.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_AddPackageAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        // Starts as 0 (S_OK); only the catch block can leave a nonzero value.
        int __result = 0;
        try
        {
            // GetInstance maps the ComInterfaceDispatch pointer back to the managed object it was
            // created for, typed as IPackageManager.
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            // Any return value is discarded; the native caller receives only the status code.
            ___this.AddPackageAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            // An exception escaping an UnmanagedCallersOnly method ends the process, so each one
            // is caught and turned into its HResult. For example, an InvalidOperationException
            // yields 0x80131509, returned as -2146233079.
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Follows the same pattern for UpdatePackageAsync: 0 if it returns, its exception's HResult if
    /// it throws.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_UpdatePackageAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.UpdatePackageAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// An ArgumentNullException thrown by RemovePackageAsync surfaces here as E_POINTER,
    /// 0x80004003, since that is its HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_RemovePackageAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.RemovePackageAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// GetInstance sits inside the try as well, so a failure while resolving the instance also
    /// becomes an HRESULT instead of escaping.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_StagePackageAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.StagePackageAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Nothing is awaited; 0 is returned as soon as RegisterPackageAsync returns.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_RegisterPackageAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.RegisterPackageAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Whatever FindPackages yields never reaches the native caller, which gets only 0 or an
    /// HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackages(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackages();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// The target is resolved afresh from __this_native on every call; nothing is cached between
    /// calls.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackagesByUserSecurityId(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackagesByUserSecurityId();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Follows the same pattern for FindPackagesByNamePublisher: a throw maps to its HResult, a
    /// normal return to 0.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackagesByNamePublisher(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackagesByNamePublisher();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// An exception whose HResult is 0 would be reported as success, because the catch returns that
    /// value unchanged.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackagesByUserSecurityIdNamePublisher(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackagesByUserSecurityIdNamePublisher();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Wraps FindUsers with the same try/catch-to-HRESULT shape.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindUsers(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindUsers();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Wraps SetPackageState; 0 on return, the exception's HResult otherwise.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_SetPackageState(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.SetPackageState();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Wraps FindPackageByPackageFullName in the same status-code contract.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackageByPackageFullName(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackageByPackageFullName();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// Wraps CleanupPackageForUserAsync; it returns once the call returns and waits on nothing.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_CleanupPackageForUserAsync(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.CleanupPackageForUserAsync();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }

    /// <summary>
    /// This is the last of the fourteen entry points and keeps the same 0-or-HResult contract as
    /// the rest.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvMemberFunction) })]
    internal static unsafe int ABI_FindPackagesByPackageFamilyName(ComWrappers.ComInterfaceDispatch* __this_native)
    {
        int __result = 0;
        try
        {
            var ___this = ComWrappers.ComInterfaceDispatch.GetInstance<global::AppCenter.Services.StoreListings.IPackageManager>(__this_native);
            ___this.FindPackagesByPackageFamilyName();
            __result = 0;
        }
        catch (Exception __exception)
        {
            __result = ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception);
        }
        return __result;
    }
}
