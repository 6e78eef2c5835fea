// The module's native layouts: the C++ records, smart-pointer slots and reactor classes that Module1 and the
// palette handle by pointer only. Their fields live in native memory, so each is an opaque struct here.
internal struct CoordinateSystemPtr { }
/// <summary>
/// Each struct here is empty, so its C# size is 1 byte: adding to or indexing one of these pointers
/// moves one byte, not the native record's size, and offsets into the native data need a byte
/// pointer.
/// </summary>
internal struct ConverterPtr { }
internal struct ConverterFactoryPtr { }
internal struct nl { }
internal struct nm { }
internal struct nn { }
internal struct no { }
internal struct np { }
internal struct nq { }
internal struct nr { }
internal struct ns { }
internal struct nt { }
internal struct nu { }
internal struct nv { }
internal struct nw { }
internal struct nx { }
internal struct ny { }
internal struct oa { }
internal struct ExtendedDescriptionPtr { }
internal struct aqz { }
internal struct ara { }
internal struct RefCountedArray { }
/// <summary>
/// Module1 keys its load-error messages on the address alone, so the same GcHandleRef pointer must
/// be given when setting and getting a message.
/// </summary>
internal struct GcHandleRef { }
internal struct GwsLayerSourceRef { }
internal struct GwsPtr { }
internal struct FeatureSourcePtr { }
internal struct RefCountedArrayPtr { }
internal struct GeometryFactoryPtr { }
internal struct ConnectionPtr { }
internal struct DescribeSchemaPtr { }
internal struct DescribeSchemaMappingPtr { }
internal struct FdoPointPtr { }
internal struct IdentifierPtr { }
internal struct PhysicalMappingPtr { }
internal struct BoundingBoxPtr { }
internal struct NativeRecord121 { }
internal struct CrsQueryPtr { }
internal struct ExtentsQueryPtr { }
internal struct OvClassCollectionPtr { }
internal struct OvClassDefinitionPtr { }
public struct DataConnectGWSEvents { }
public struct DataConnectMapReactorsHandler
{
    public struct MapDMProjectReactorExImpl { }
    public struct MapDMMapReactorExImpl { }
}
internal struct en
{
    internal struct __clr_placement_new_t { }
}
internal struct CrtImplementationDetails
{
    /// <summary>
    /// RunInitializers and OnUnloadFailure take a pointer to this but never read through it.
    /// </summary>
    internal struct LanguageSupport { }
    /// <summary>
    /// A class rather than a struct, so unlike the others no pointer to it can be declared.
    /// </summary>
    internal class ThisModule { }
}
internal struct NativeLayout
{
    internal struct Allocator { }
    internal struct aoi { }
    internal struct mk { }
    /// <summary>
    /// GetHashKeyChars reads the first pointer-sized slot at an abv address as the key's character
    /// buffer, so the native layout must start with that char pointer.
    /// </summary>
    internal struct abv { internal struct _Bxty { } }
    internal struct abw { internal struct _Bxty { } }
    internal struct ann { }
    internal struct adr { }
    internal struct HashKeyValue { }
    internal struct _Fake_proxy_ptr_impl { }
    internal struct _Fake_allocator { }
    internal struct _Container_base0 { }
}
