/*
 * Exposes managed objects to native COM and WinRT callers through function tables. Each Marshaller
 * class pairs an interface ID with a pointer to a static table held on its matching Abi interface.
 * Each Abi interface is a dynamic-castable implementation of a managed interface plus
 * IInspectable. Where entry points are defined, a native call lands in an UnmanagedCallersOnly
 * static. That static recovers the managed object from the dispatch pointer, forwards to the
 * managed method, and reports 0 on success or an HRESULT on failure.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using static AppCenter.Services.WingetApi;
using AppCenter.Services.WinRt;
using ComInterfaceDispatch = System.Runtime.InteropServices.ComWrappers.ComInterfaceDispatch;

/// <summary>
/// When an object takes part in dynamic interface casting, the runtime can route a cast to
/// IPackageMatchFilter through this interface's default implementations. The interface also holds
/// the filter's function table and the native entry points for its option, field and value
/// accessors.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageMatchFilterAbi : IPackageMatchFilter, IInspectable {
    /// <summary>
    /// FixedAddressValueType keeps this static struct at one address for the life of the process.
    /// Marshallers hand native code a raw pointer to it, and that pointer stays valid only because
    /// the storage cannot move.
    /// </summary>
    [FixedAddressValueType]
    public static readonly PackageMatchFilterVtable Vtable;

    /// <summary>
    /// An interface marked DynamicInterfaceCastableImplementation must give bodies to the inherited
    /// members it exposes, so the three IInspectable members are implemented here. Each one throws
    /// UnreachableException, so no managed caller may reach them through this interface.
    /// </summary>
    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();

    /// <summary>
    /// UnmanagedCallersOnly lets only native code call this method, through a function pointer.
    /// CallConvMemberFunction passes the object pointer as the first argument. Managed code cannot
    /// call such a method directly.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_Option(ComInterfaceDispatch* __this_native) {
        // An exception must not unwind into native frames. The whole forwarding step sits in this
        // try, and the catch turns any failure into a return code.
        try {
            // GetInstance recovers the managed object that ComWrappers tied to the dispatch
            // pointer native code passed as this. The native caller gets only this method's int
            // status back.
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).get_Option();
            // 0 is S_OK, the COM success code.
            return 0;
        } catch (Exception __exception__) {
            // ConvertToUnmanaged returns the exception's HResult as the status. For example, a
            // managed throw whose HResult is a failure code reaches the native caller as that same
            // code, and the caller's FAILED check sees it.
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The native setter for the option follows the same try, forward, status pattern as the getter
    /// above.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_put_Option(ComInterfaceDispatch* __this_native, int option) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).put_Option(option);
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The field getter has the same shape: recover the object, call get_Field, then return 0 or
    /// the exception's HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_Field(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).get_Field();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The field setter passes the native int straight to put_Field. Any value that setter refuses
    /// by throwing comes back to native code as a failure HRESULT instead of 0.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_put_Field(ComInterfaceDispatch* __this_native, int field) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).put_Field(field);
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The value getter forwards to get_Value. Its status follows the same rule: 0 if no exception,
    /// otherwise the exception's HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_Value(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).get_Value();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// Of this filter's entry points, only the value setter takes a pointer-sized argument.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_put_Value(ComInterfaceDispatch* __this_native, nint value) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageMatchFilter>(__this_native).put_Value(value);
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }
}

/// <summary>
/// This class meets the IIUnknownInterfaceType contract with two statics. Iid names the interface
/// the table serves, and ManagedVirtualMethodTable supplies the table's address from
/// IFindPackagesResultAbi.Vtable.
/// </summary>
internal unsafe class FindPackagesResultMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IFindPackagesResultAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("8760dc7a-a46b-5511-9986-826f8b0a0941");
}

/// <summary>
/// This interface defines no native entry points of its own. It adds only the function table and
/// the IInspectable bodies on top of IFindPackagesResult.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IFindPackagesResultAbi : IFindPackagesResult, IInspectable {
    /// <summary>
    /// Unsafe.AsPointer in FindPackagesResultMarshaller takes this field's address. That address
    /// stays stable only because of the attribute.
    /// </summary>
    [FixedAddressValueType]
    public static readonly FindPackagesResultVtable Vtable;

    /// <summary>
    /// These throwing bodies fill the inherited IInspectable slots so the interface can serve as a
    /// dynamic-castable implementation.
    /// </summary>
    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the match-result interface ID with the address of IMatchResultAbi.Vtable. The
/// pointer reads the readonly static by reference, so it points at the field itself.
/// </summary>
internal unsafe class MatchResultMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IMatchResultAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("5500b7ae-25eb-5cd4-8fbb-9d1cb23b5696");
}

/// <summary>
/// This interface supplies the dynamic-castable implementation for IMatchResult. It holds only the
/// pinned table and the three throwing IInspectable members.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IMatchResultAbi : IMatchResult, IInspectable {
    [FixedAddressValueType]
    public static readonly MatchResultVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the catalog-package interface ID with ICatalogPackageAbi's pinned table.
/// </summary>
internal unsafe class CatalogPackageMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in ICatalogPackageAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("7aceab52-4735-53d5-8fd1-8cf7f64838dc");
}

/// <summary>
/// This interface covers ICatalogPackage. Its one native entry point forwards the version-info
/// request to the managed object.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface ICatalogPackageAbi : ICatalogPackage, IInspectable {
    [FixedAddressValueType]
    public static readonly CatalogPackageVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();

    /// <summary>
    /// The native caller passes only the object pointer. The method calls GetPackageVersionInfo on
    /// the recovered object and returns 0, or the HResult of any exception it throws.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_GetPackageVersionInfo(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<ICatalogPackage>(__this_native).GetPackageVersionInfo();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }
}

/// <summary>
/// This class pairs the version-info interface ID with IPackageVersionInfoAbi's pinned table.
/// </summary>
internal unsafe class PackageVersionInfoMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IPackageVersionInfoAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("13202ae0-8f11-58dd-a91c-917df75c6dc0");
}

/// <summary>
/// This interface covers IPackageVersionInfo. Its three native getters read channel, package family
/// names and product codes.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageVersionInfoAbi : IPackageVersionInfo, IInspectable {
    [FixedAddressValueType]
    public static readonly PackageVersionInfoVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();

    /// <summary>
    /// The channel getter runs get_Channel on the object behind the dispatch pointer and reports
    /// only success or the exception's HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_Channel(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageVersionInfo>(__this_native).get_Channel();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The family-names getter forwards to get_PackageFamilyNames. It uses the same try and catch
    /// so no exception crosses into native code.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_PackageFamilyNames(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageVersionInfo>(__this_native).get_PackageFamilyNames();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The product-codes getter forwards to get_ProductCodes. A throw becomes its HResult, and a
    /// normal return becomes 0.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_ProductCodes(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageVersionInfo>(__this_native).get_ProductCodes();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }
}

/// <summary>
/// This class pairs the interface ID for the second version-info interface with
/// IPackageVersionInfo2Abi's table.
/// </summary>
internal unsafe class PackageVersionInfo2Marshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IPackageVersionInfo2Abi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("69be5693-63b7-52d5-a66d-c3fc132c1c9b");
}

/// <summary>
/// This interface covers IPackageVersionInfo2 and defines no native entry points, only the table
/// and IInspectable bodies.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageVersionInfo2Abi : IPackageVersionInfo2, IInspectable {
    [FixedAddressValueType]
    public static readonly PackageVersionInfo2Vtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the version-ID interface ID with IPackageVersionIdAbi's pinned table.
/// </summary>
internal unsafe class PackageVersionIdMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IPackageVersionIdAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("75a4b385-ee41-5607-a6c3-eb4dcb348093");
}

/// <summary>
/// This interface covers IPackageVersionId. As with the other table-only interfaces, it holds just
/// the fixed static table and the throwing IInspectable members.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageVersionIdAbi : IPackageVersionId, IInspectable {
    [FixedAddressValueType]
    public static readonly PackageVersionIdVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the interface ID for the fourth version-info interface with
/// IPackageVersionInfo4Abi's table.
/// </summary>
internal unsafe class PackageVersionInfo4Marshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IPackageVersionInfo4Abi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("80a48d20-594b-576a-b40e-4188ea373198");
}

/// <summary>
/// This interface covers IPackageVersionInfo4. Its single native entry point handles the locale
/// metadata request.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageVersionInfo4Abi : IPackageVersionInfo4, IInspectable {
    [FixedAddressValueType]
    public static readonly PackageVersionInfo4Vtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();

    /// <summary>
    /// The entry point calls GetCatalogPackageMetadataForLocale on the recovered object. Only the
    /// object pointer comes from native code, and failure is reported through the exception's
    /// HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_GetCatalogPackageMetadataForLocale(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IPackageVersionInfo4>(__this_native).GetCatalogPackageMetadataForLocale();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }
}

/// <summary>
/// This class pairs the package-metadata interface ID with ICatalogPackageMetadataAbi's pinned
/// table.
/// </summary>
internal unsafe class CatalogPackageMetadataMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in ICatalogPackageMetadataAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("ffd4e24f-5add-5728-a9c0-d8803622a753");
}

/// <summary>
/// This interface covers ICatalogPackageMetadata and defines no native entry points.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface ICatalogPackageMetadataAbi : ICatalogPackageMetadata, IInspectable {
    [FixedAddressValueType]
    public static readonly CatalogPackageMetadataVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the documentation interface ID with IDocumentationAbi's pinned table.
/// </summary>
internal unsafe class DocumentationMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IDocumentationAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("2e8d35dd-7677-583c-836d-ff52ebbff39a");
}

/// <summary>
/// This interface covers IDocumentation with the table and IInspectable bodies only.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IDocumentationAbi : IDocumentation, IInspectable {
    [FixedAddressValueType]
    public static readonly DocumentationVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the agreement interface ID with IPackageAgreementAbi's pinned table.
/// </summary>
internal unsafe class PackageAgreementMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IPackageAgreementAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("077c0159-5516-5920-9e8e-f15704224c42");
}

/// <summary>
/// This interface covers IPackageAgreement and holds no native entry points.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IPackageAgreementAbi : IPackageAgreement, IInspectable {
    [FixedAddressValueType]
    public static readonly PackageAgreementVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class serves the read-only view of catalog references. It is kept apart from the writable
/// list below because each has its own interface ID and table.
/// </summary>
internal unsafe class VectorViewOfCatalogReferenceMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IVectorViewOfCatalogReferenceAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("b82bd1fa-e49a-5ad4-96f9-827b46e735a4");
}

/// <summary>
/// This interface covers IVectorViewOfCatalogReference with the pinned table and throwing
/// IInspectable members only.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IVectorViewOfCatalogReferenceAbi : IVectorViewOfCatalogReference, IInspectable {
    [FixedAddressValueType]
    public static readonly VectorViewOfCatalogReferenceVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();
}

/// <summary>
/// This class pairs the writable catalog-reference list's interface ID with
/// IVectorOfCatalogReferenceAbi's table.
/// </summary>
internal unsafe class VectorOfCatalogReferenceMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IVectorOfCatalogReferenceAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("40748917-9f09-540a-b286-f3e291f19d5c");
}

/// <summary>
/// This interface covers IVectorOfCatalogReference and defines the most entry points in this file.
/// Each one forwards a list operation to the managed object and maps exceptions to HRESULTs.
/// </summary>
[DynamicInterfaceCastableImplementation]
internal unsafe interface IVectorOfCatalogReferenceAbi : IVectorOfCatalogReference, IInspectable {
    [FixedAddressValueType]
    public static readonly VectorOfCatalogReferenceVtable Vtable;

    void IInspectable.GetIids(out uint count, out nint iids) => throw new UnreachableException();
    void IInspectable.GetRuntimeClassName(out nint name) => throw new UnreachableException();
    void IInspectable.GetTrustLevel(out int level) => throw new UnreachableException();

    /// <summary>
    /// The element-read entry point forwards to GetAt on the recovered list with no extra native
    /// arguments.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_GetAt(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).GetAt();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The size entry point calls get_Size. The native side receives 0 for success or the thrown
    /// exception's HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_get_Size(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).get_Size();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The view entry point forwards to GetView, the route from the writable list to its read-only
    /// counterpart above.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_GetView(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).GetView();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The search entry point calls IndexOf under the same try and catch.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_IndexOf(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).IndexOf();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The replace entry point forwards to SetAt. An exception from the list, such as one for an
    /// invalid position, becomes its HResult.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_SetAt(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).SetAt();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The insert entry point forwards to InsertAt with the same status mapping.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_InsertAt(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).InsertAt();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// The remove entry point calls RemoveAt. A throw is reported as a failure code instead of
    /// escaping to native code.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_RemoveAt(ComInterfaceDispatch* __this_native) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).RemoveAt();
            return 0;
        } catch (Exception __exception__) {
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }

    /// <summary>
    /// Append is the only list entry point that takes a native argument besides the object pointer.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvMemberFunction)])]
    internal static int ABI_Append(ComInterfaceDispatch* __this_native, nint item) {
        try {
            ComInterfaceDispatch.GetInstance<IVectorOfCatalogReference>(__this_native).Append(item);
            return 0;
        } catch (Exception __exception__) {
            // Both the success and failure paths return an int status.
            return ExceptionAsHResultMarshaller<int>.ConvertToUnmanaged(__exception__);
        }
    }
}

/// <summary>
/// Same pairing of interface ID and function table, for the writable list of match filters.
/// </summary>
internal unsafe class VectorOfMatchFilterMarshaller : IIUnknownInterfaceType {
    /// <summary>
    /// Gets a pointer to the managed dispatch implementation function table.
    /// </summary>
    public static void** ManagedVirtualMethodTable => (void**)Unsafe.AsPointer(in IVectorOfMatchFilterAbi.Vtable);

    /// <summary>
    /// Gets the interface ID for the wrapped object.
    /// </summary>
    public static Guid Iid { get; } = new("c7f2899b-d2b8-5eea-a4f2-b637d1b2b792");
}
