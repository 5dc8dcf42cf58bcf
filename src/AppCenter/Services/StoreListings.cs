/*
 * Declares, inside a static partial class, the COM interfaces through which WinRT store and
 * package objects are called. Each one carries its IID and derives from IInspectable, so its own
 * members take the vtable slots after the six it inherits. A member's place in its declaration
 * fixes its slot, so reordering, inserting or removing one moves every later call onto a different
 * native method. An interface with no members still carries its IID, so an object can be cast to
 * it.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AppCenter.Services.WinRt;

namespace AppCenter.Services;

/// <summary>
/// The WinRT interfaces behind the store and package listings, as the marshallers at the root of
/// src/ expose them. Each holds only the members a marshaller forwards, in its vtable order.
/// </summary>
static partial class StoreListings
{
    [Guid("69AD6AA7-0C49-5F27-A5EB-EF4D59467B6D")]
    [GeneratedComInterface]
    internal partial interface IIterableOfPackage : IInspectable
    {
    }

    [Guid("E2FCC7C1-3BFC-5A0B-B2B0-72E769D1CB7E")]
    [GeneratedComInterface]
    internal partial interface IIterableOfString : IInspectable
    {
    }

    [Guid("0217F069-025C-5EE6-A87F-E782E3B623AE")]
    [GeneratedComInterface]
    internal partial interface IIteratorOfPackage : IInspectable
    {
    }

    [Guid("DBAAC6E5-61A4-5C88-B5D8-3A3E161C3E4A")]
    [GeneratedComInterface]
    internal partial interface IMapViewOfStoreProduct : IInspectable
    {
    }

    [Guid("9A7D4B65-5E8F-4FC7-A2E5-7F6925CB8B53")]
    [GeneratedComInterface]
    internal partial interface IPackageManager : IInspectable
    {
        /// <summary>
        /// Slot 6, the first after IInspectable's six; each member below takes the next slot in
        /// turn.
        /// </summary>
        void AddPackageAsync();
        void UpdatePackageAsync();
        void RemovePackageAsync();
        void StagePackageAsync();
        void RegisterPackageAsync();
        void FindPackages();
        void FindPackagesByUserSecurityId();
        void FindPackagesByNamePublisher();
        void FindPackagesByUserSecurityIdNamePublisher();
        void FindUsers();
        void SetPackageState();
        void FindPackageByPackageFullName();
        void CleanupPackageForUserAsync();
        /// <summary>
        /// Slot 19: thirteen members come before it, so 6 + 13.
        /// </summary>
        void FindPackagesByPackageFamilyName();
    }

    [Guid("081FD248-ADB4-4B64-A993-784789926ED5")]
    [GeneratedComInterface]
    internal partial interface IStoreImage : IInspectable
    {
    }

    [Guid("320E2C52-D760-450A-A42B-67D1E901AC90")]
    [GeneratedComInterface]
    internal partial interface IStoreProduct : IInspectable
    {
        /// <summary>
        /// These five take slots 6 to 10 in the order written, get_Language first and get_Keywords
        /// last.
        /// </summary>
        void get_Language();
        void get_Description();
        void get_ProductKind();
        void get_HasDigitalDownload();
        void get_Keywords();
    }

    [Guid("D805E6C5-D456-4FF6-8049-9076D5165F73")]
    [GeneratedComInterface]
    internal partial interface IStoreProductQueryResult : IInspectable
    {
    }

    [Guid("B7674F73-3C87-4EE1-8201-F428359BD3AF")]
    [GeneratedComInterface]
    internal partial interface IStoreProductResult : IInspectable
    {
    }

    [Guid("9E61E86B-6AFB-50AE-AFC1-C59F545108DD")]
    [GeneratedComInterface]
    internal partial interface IStoreProductResultOperation : IInspectable
    {
        /// <summary>
        /// put_Completed takes slot 6 and get_Completed slot 7, so swapping the two lines would
        /// swap the native methods they reach.
        /// </summary>
        void put_Completed();
        void get_Completed();
    }

    [Guid("9E365E57-48B2-4160-956F-C7385120BBFC")]
    [GeneratedComInterface]
    internal partial interface IUriRuntimeClass : IInspectable
    {
    }

    [Guid("7E1CEACE-82BD-5DB3-8F35-9BF0C88EF839")]
    [GeneratedComInterface]
    internal partial interface IVectorViewOfStoreImage : IInspectable
    {
    }
}
