// The module's native layouts: the C++ records, smart-pointer slots and reactor classes that Module1 and the
// palette handle by pointer only. Their fields live in native memory, so each is an opaque struct here.
internal struct nc { }
internal struct ng { }
internal struct nh { }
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
internal struct aqy { }
internal struct aqz { }
internal struct ara { }
internal struct gp { }
internal struct GcHandleRef { }
internal struct GwsLayerSourceRef { }
internal struct NativeFlagA { }
internal struct NativeFlagB { }
internal struct NativeRecord012 { }
internal struct NativeRecord023 { }
internal struct NativeRecord028 { }
internal struct NativeRecord037 { }
internal struct NativeRecord038 { }
internal struct NativeRecord051 { }
internal struct NativeRecord060 { }
internal struct NativeRecord073 { }
internal struct NativeRecord120 { }
internal struct NativeRecord121 { }
internal struct NativeRecord124 { }
internal struct NativeRecord128 { }
internal struct NativeRecord130 { }
internal struct NativeRecord131 { }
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
internal struct b
{
    internal struct LanguageSupport { }
    internal class ThisModule { }
}
internal struct NativeLayout
{
    internal struct wc { }
    internal struct aoi { }
    internal struct mk { }
    internal struct abv { internal struct _Bxty { } }
    internal struct abw { internal struct _Bxty { } }
    internal struct ann { }
    internal struct adr { }
    internal struct HashKeyValue { }
    internal struct _Fake_proxy_ptr_impl { }
    internal struct _Fake_allocator { }
    internal struct _Container_base0 { }
}
