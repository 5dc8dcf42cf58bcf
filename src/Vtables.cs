// The function tables the marshallers point native callers at. Nothing reads their fields, so
// each is a plain struct that only gives its static field a fixed address.

internal struct CatalogPackageMetadataVtable;
internal struct CatalogPackageVtable;
internal struct DocumentationVtable;
internal struct FindPackagesResultVtable;
internal struct IterableOfPackageVtable;
internal struct IterableOfStringVtable;
internal struct IteratorOfPackageVtable;
internal struct MapViewOfStoreProductVtable;
internal struct MatchResultVtable;
internal struct PackageAgreementVtable;
internal struct PackageManagerVtable;
internal struct PackageMatchFilterVtable;
internal struct PackageVersionIdVtable;
internal struct PackageVersionInfo2Vtable;
internal struct PackageVersionInfo4Vtable;
internal struct PackageVersionInfoVtable;
internal struct StoreImageVtable;
internal struct StoreProductQueryResultVtable;
internal struct StoreProductResultOperationVtable;
internal struct StoreProductResultVtable;
internal struct StoreProductVtable;
internal struct UriRuntimeClassVtable;
internal struct VectorOfCatalogReferenceVtable;
internal struct VectorOfMatchFilterVtable;
internal struct VectorViewOfCatalogReferenceVtable;
internal struct VectorViewOfStoreImageVtable;
