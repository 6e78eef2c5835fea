/*
 * Gives a managed layer typed access to native memory. Most methods treat a holder struct as a
 * single pointer-sized slot and read it, store a new pointer in it, hand out its address, or zero
 * it. Alongside these sit reference-count release for shared arrays, byte allocation routed by
 * request size, min and max selection over pointed-to values, placement and no-op construction
 * helpers, reactor release, and a WinForms builder for an icon-and-text panel. The class keeps no
 * state of its own; each method works only on the memory or controls passed in. Write methods
 * store a pointer without releasing the old one, so a caller replacing a shared pointer must drop
 * its old reference first, for example through ReleaseHandle.
 */
using System;

internal partial class Module1
{
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe AcCmEntityColor* CopyEntityColor(AcCmEntityColor* @this, AcCmEntityColor * color)
    {
        * (int*)@this = *(int*)color;
        return @this;
    }
    /// <summary>
    /// Same four-byte copy as CopyEntityColor, applied to a transparency value; the target is
    /// returned for chaining.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe AcCmTransparency* CopyTransparency(AcCmTransparency* @this, AcCmTransparency * other)
    {
        * (int*)@this = *(int*)other;
        return @this;
    }
    /// <summary>
    /// Zeroes eight bytes at the start of the id, so the id holds the value zero, and returns the
    /// same pointer.
    /// </summary>
    internal static unsafe AcDbObjectId* ClearObjectId(AcDbObjectId* @this)
    {
        *(long*)@this = 0L;
        return @this;
    }
    /// <summary>
    /// Passes str straight to FreeAcString with no null check of its own, so what happens on null
    /// is up to FreeAcString.
    /// </summary>
    internal static unsafe void ReleaseString(AcString* str)
    {
        FreeAcString(str);
    }
    /// <summary>
    /// Strict comparison: 0 through 19 give true, while 20 and anything larger give false.
    /// </summary>
    internal static bool IsShortLength(uint newlen)
    {
        return newlen < 20u;
    }
    /// <summary>
    /// Rounds len up to the next multiple of 32 by adding 31 and clearing the low five bits. For
    /// example, 1 becomes 32, 32 stays 32, 33 becomes 64 and 0 stays 0. The sum is computed in
    /// uint, so any len above 4294967264 wraps; 4294967295 gives 0.
    /// </summary>
    internal static uint AlignLength32(uint len)
    {
        return (len + 31) & 0xffffffe0;
    }
    /// <summary>
    /// Reads the pointer stored in the holder's first slot and returns it typed as nl* without
    /// changing the holder. ReadFdoPoint returns the same stored address under its interface type.
    /// </summary>
    internal static unsafe nl* ReadNl(FdoPointPtr* @this)
    {
        return *(nl**)@this;
    }
    internal static unsafe FdoIPoint* ReadFdoPoint(FdoPointPtr* @this)
    {
        return *(FdoIPoint**)@this;
    }
    /// <summary>
    /// Overwrites the stored pointer with lp as a plain store: the previous pointer is neither
    /// released nor returned, and nothing here raises a count on lp. The holder is returned for
    /// chaining. The other Write methods in this class follow the same pattern.
    /// </summary>
    internal static unsafe FdoPointPtr* WriteFdoPoint(FdoPointPtr* @this, FdoIPoint* lp)
    {
        * (FdoIPoint**)@this = lp;
        return @this;
    }
    internal static unsafe nm* ReadNm(GeometryFactoryPtr* @this)
    {
        return *(nm**)@this;
    }
    internal static unsafe GeometryFactoryPtr* WriteGeometryFactory(GeometryFactoryPtr* @this, FdoFgfGeometryFactory* lp)
    {
        * (FdoFgfGeometryFactory**)@this = lp;
        return @this;
    }
    internal static unsafe nn* ReadNn(ConverterFactoryPtr* @this)
    {
        return *(nn**)@this;
    }
    internal static unsafe ConverterFactoryPtr* WriteConverterFactory(ConverterFactoryPtr* @this, IGWSCoordinateSystemConverterFactory* lp)
    {
        * (IGWSCoordinateSystemConverterFactory**)@this = lp;
        return @this;
    }
    internal static unsafe no* ReadNo(ConverterPtr* @this)
    {
        return *(no**)@this;
    }
    /// <summary>
    /// Returns the holder's own address viewed as a pointer to an interface pointer, so a native
    /// call that fills an out parameter writes straight into the slot. This method releases nothing
    /// already in the slot, so clear or release it first, for example with ClearConverter.
    /// </summary>
    internal static unsafe IGWSCoordinateSystemConverter** AsConverterArray(ConverterPtr* @this)
    {
        return (IGWSCoordinateSystemConverter**)@this;
    }
    internal static unsafe IGWSCoordinateSystemConverter* ReadConverter(ConverterPtr* @this)
    {
        return *(IGWSCoordinateSystemConverter**)@this;
    }
    /// <summary>
    /// Zeroes eight bytes, the full width of the pointer slot ReadConverter reads in a 64-bit
    /// process, so a later ReadConverter returns null. The old pointer is dropped without release.
    /// </summary>
    internal static unsafe ConverterPtr* ClearConverter(ConverterPtr* @this)
    {
        *(long*)@this = 0L;
        return @this;
    }
    internal static unsafe np* ReadNp(GwsPtr* @this)
    {
        return *(np**)@this;
    }
    internal static unsafe GwsPtr* WriteGws(GwsPtr* @this, IGWS* lp)
    {
        * (IGWS**)@this = lp;
        return @this;
    }
    /// <summary>
    /// ReadNq and ReadFeatureSource, further down, both read this same first slot and differ only
    /// in the pointer type they return.
    /// </summary>
    internal static unsafe nq* ReadNq(FeatureSourcePtr* @this)
    {
        return *(nq**)@this;
    }
    internal static unsafe FeatureSourcePtr* WriteFeatureSource(FeatureSourcePtr* @this, IGWSFeatureSource* lp)
    {
        * (IGWSFeatureSource**)@this = lp;
        return @this;
    }
    /// <summary>
    /// True only when the stored pointer is null. It reads the slot but never dereferences the
    /// pointer, so it is fine to call on a holder whose slot was zeroed.
    /// </summary>
    internal static unsafe bool IsEmptyHandle(CoordinateSystemPtr* @this)
    {
        return (*(nr**)@this == (nr*)0 ? 1 : 0) != 0;
    }
    internal static unsafe nr* ReadNr(CoordinateSystemPtr* @this)
    {
        return *(nr**)@this;
    }
    /// <summary>
    /// Reads the same slot as ReadNr but types it as the coordinate-system class; both return the
    /// identical address.
    /// </summary>
    internal static unsafe Autodesk.Gis.Map.SpatialReference.AcMapCoordinateSystem* ReadCoordinateSystem(CoordinateSystemPtr* @this)
    {
        return *(Autodesk.Gis.Map.SpatialReference.AcMapCoordinateSystem**)@this;
    }
    internal static unsafe ns* ReadNs(BoundingBoxPtr* @this)
    {
        return *(ns**)@this;
    }
    internal static unsafe FdoWmtsBoundingBox* ReadBoundingBox(BoundingBoxPtr* @this)
    {
        return *(FdoWmtsBoundingBox**)@this;
    }
    internal static unsafe BoundingBoxPtr* WriteBoundingBox(BoundingBoxPtr* @this, FdoWmtsBoundingBox* lp)
    {
        * (FdoWmtsBoundingBox**)@this = lp;
        return @this;
    }
    internal static unsafe nt* ReadNt(ExtentsQueryPtr* @this)
    {
        return *(nt**)@this;
    }
    internal static unsafe ExtentsQueryPtr* WriteExtentsQuery(ExtentsQueryPtr* @this, FdoWmtsIGetFeatureClassExtents* lp)
    {
        * (FdoWmtsIGetFeatureClassExtents**)@this = lp;
        return @this;
    }
    /// <summary>
    /// Reads the record's first slot as a pointer typed nu*; ClearNz below zeroes that same
    /// eight-byte slot and returns the record.
    /// </summary>
    internal static unsafe nu* ReadNu(NativeRecord121* @this)
    {
        return *(nu**)@this;
    }
    internal static unsafe NativeRecord121* ClearNz(NativeRecord121* @this)
    {
        *(long*)@this = 0L;
        return @this;
    }
    internal static unsafe nv* ReadNv(CrsQueryPtr* @this)
    {
        return *(nv**)@this;
    }
    internal static unsafe CrsQueryPtr* WriteCrsQuery(CrsQueryPtr* @this, FdoWmtsIGetFeatureClassCRS* lp)
    {
        * (FdoWmtsIGetFeatureClassCRS**)@this = lp;
        return @this;
    }
    internal static unsafe nw* ReadNw(OvClassDefinitionPtr* @this)
    {
        return *(nw**)@this;
    }
    internal static unsafe OvClassDefinitionPtr* WriteOvClassDefinition(OvClassDefinitionPtr* @this, FdoWmtsOvClassDefinition* lp)
    {
        * (FdoWmtsOvClassDefinition**)@this = lp;
        return @this;
    }
    internal static unsafe PhysicalMappingPtr* WritePhysicalMapping(PhysicalMappingPtr* @this, FdoPhysicalSchemaMapping* lp)
    {
        * (FdoPhysicalSchemaMapping**)@this = lp;
        return @this;
    }
    internal static unsafe nx* ReadNx(DescribeSchemaMappingPtr* @this)
    {
        return *(nx**)@this;
    }
    internal static unsafe DescribeSchemaMappingPtr* WriteDescribeMapping(DescribeSchemaMappingPtr* @this, FdoIDescribeSchemaMapping* lp)
    {
        * (FdoIDescribeSchemaMapping**)@this = lp;
        return @this;
    }
    internal static unsafe ny* ReadNy(DescribeSchemaPtr* @this)
    {
        return *(ny**)@this;
    }
    internal static unsafe DescribeSchemaPtr* WriteDescribeSchema(DescribeSchemaPtr* @this, FdoIDescribeSchema* lp)
    {
        * (FdoIDescribeSchema**)@this = lp;
        return @this;
    }
    internal static unsafe oa* ReadOa(OvClassCollectionPtr* @this)
    {
        return *(oa**)@this;
    }
    internal static unsafe OvClassCollectionPtr* WriteOvCollection(OvClassCollectionPtr* @this, FdoWmtsOvClassCollection* lp)
    {
        * (FdoWmtsOvClassCollection**)@this = lp;
        return @this;
    }
    /// <summary>
    /// Drops one reference from the count held in the first four bytes and returns what remains.
    /// Only when the count reaches exactly zero is the block passed to FreeFdoArray; a nonzero result means
    /// other holders still own it, so callers must not touch the block after a zero return.
    /// </summary>
    internal static unsafe int ReleaseRefCount(RefCountedArray* @this)
    {
        *(int*)@this += -1;
        int num = *(int*)@this;
        // A count that is already zero before the call becomes -1 here. Since -1 is nonzero, it is
        // returned and nothing is freed.
        if (num != 0)
        {
            return num;
        }
        // The address that held the count is passed as the array itself, so the count lives inside
        // the block being freed.
        FreeFdoArray((FdoArrayHelper.GenericArray*)@this, 1);
        return 0;
    }
    /// <summary>
    /// Null-safe form of ReleaseRefCount that works through a holder: a null slot is skipped;
    /// otherwise the count drops by one and the block is freed at zero. The slot still holds the
    /// old address after a free, so overwrite it, for example with WriteRefHandle, before anything
    /// reads it again.
    /// </summary>
    internal static unsafe void ReleaseHandle(RefCountedArrayPtr* @this)
    {
        // Reads the pointer once into a local, so the decrement and the free both act on the same
        // block.
        RefCountedArray* localgp = *(RefCountedArray**)@this;
        if (localgp != null)
        {
            *(int*)localgp += -1;
            int num = *(int*)localgp;
            if (0 == num)
            {
                FreeFdoArray((FdoArrayHelper.GenericArray*)localgp, 1);
            }
        }
    }
    /// <summary>
    /// Plain store of lp that changes no count on lp or on the array previously held. To swap
    /// arrays, call ReleaseHandle on the old value first.
    /// </summary>
    internal static unsafe RefCountedArrayPtr* WriteRefHandle(RefCountedArrayPtr* @this, RefCountedArray* lp)
    {
        * (RefCountedArray**)@this = lp;
        return @this;
    }
    internal static unsafe FdoIConnection** AsConnectionArray(ConnectionPtr* @this)
    {
        return (FdoIConnection**)@this;
    }
    internal static unsafe ConnectionPtr* WriteConnection(ConnectionPtr* @this, FdoIConnection* lp)
    {
        * (FdoIConnection**)@this = lp;
        return @this;
    }
    internal static unsafe FdoIdentifier* ReadIdentifier(IdentifierPtr* @this)
    {
        return *(FdoIdentifier**)@this;
    }
    internal static unsafe IdentifierPtr* WriteIdentifier(IdentifierPtr* @this, FdoIdentifier* lp)
    {
        * (FdoIdentifier**)@this = lp;
        return @this;
    }
    /// <summary>
    /// Returns target without writing to it, so assigning one allocator to another leaves both as
    /// they were.
    /// </summary>
    internal static unsafe NativeLayout.Allocator* AssignAllocator(NativeLayout.Allocator* target, NativeLayout.Allocator* _Al)
    {
        return target;
    }
    /// <summary>
    /// Passes the block to FreeFdoArray at once, with no count check, so use it only when no other holder
    /// remains.
    /// </summary>
    internal static unsafe void ReleaseArray(RefCountedArray* array)
    {
        FreeFdoArray((FdoArrayHelper.GenericArray*)array, 1);
    }
    /// <summary>
    /// Returns the pointer whose value is larger. Ties go to _Left: with 2.0 and 2.0 the test 2.0
    /// &lt; 2.0 is false. A NaN on either side also makes the test false, so _Left is returned then
    /// too.
    /// </summary>
    internal static unsafe double* MaxDoublePointer(double* _Left, double* _Right)
    {
        double* result;
        if (*_Left < *_Right)
        {
            result = _Right;
            return result;
        }
        result = _Left;
        return result;
    }
    /// <summary>
    /// Returns the pointer whose value is smaller and prefers _Left on ties, because only a
    /// strictly smaller _Right is chosen. With 1.0 and NaN the test is false, so _Left comes back.
    /// </summary>
    internal static unsafe double* MinDoublePointer(double* _Left, double* _Right)
    {
        double* result;
        if (*_Right < *_Left)
        {
            result = _Right;
            return result;
        }
        result = _Left;
        return result;
    }
    /// <summary>
    /// Returns proxy with nothing written, so construction just yields the same address;
    /// DestroyProxy is the matching empty step.
    /// </summary>
    internal static unsafe NativeLayout._Fake_proxy_ptr_impl* ConstructProxy(NativeLayout._Fake_proxy_ptr_impl* proxy, NativeLayout._Fake_allocator* allocator, NativeLayout._Container_base0* container)
    {
        return proxy;
    }
    /// <summary>
    /// Reports ulong.MaxValue whatever allocator is passed; MaxByteCount reports the smaller
    /// long.MaxValue instead.
    /// </summary>
    internal static unsafe ulong MaxAllocationSize(NativeLayout.Allocator* allocator)
    {
        return 0xffffffffffffffffuL;
    }
    /// <summary>
    /// Reinterprets the aoi address as an allocator with no conversion, so the result is only
    /// meaningful if both types share the same starting layout.
    /// </summary>
    internal static unsafe NativeLayout.Allocator* AsAllocator(NativeLayout.aoi* @this)
    {
        return (NativeLayout.Allocator*)@this;
    }
    internal static unsafe NativeLayout.Allocator* AsAllocatorFromMk(NativeLayout.mk* @this)
    {
        return (NativeLayout.Allocator*)@this;
    }
    /// <summary>
    /// Returns the pointer to the larger value; equal values give _Left because &gt;= holds. For
    /// example, 5 and 5 give _Left, and 3 and 7 give _Right.
    /// </summary>
    internal static unsafe ulong* MaxUlongPointer(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
            return result;
        }
        result = _Right;
        return result;
    }
    /// <summary>
    /// Returns the pointer to the smaller value, with ties going to _Left because _Right &gt;=
    /// _Left holds then. For example, 7 and 3 give _Right, and 4 and 4 give _Left.
    /// </summary>
    internal static unsafe ulong* MinUlongPointer(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if (*_Right >= *_Left)
        {
            result = _Left;
            return result;
        }
        result = _Right;
        return result;
    }
    /// <summary>
    /// The same value as long.MaxValue, 9223372036854775807.
    /// </summary>
    internal static long MaxLongValue()
    {
        return 0x7fffffffffffffffL;
    }
    internal static unsafe ulong MaxByteCount(NativeLayout.mk* @this)
    {
        return 0x7fffffffffffffffuL;
    }
    internal static unsafe void* AllocateRaw(ulong _Bytes)
    {
        return @new(_Bytes);
    }
    internal static unsafe void* AllocateBytes(ulong _Bytes)
    {
        if (_Bytes == 0uL)
        {
            return (void*)0;
        }
        if (_Bytes >= 4096uL)
        {
            return AllocateLarge(_Bytes);
        }
        return @new(_Bytes);
    }
    internal static ulong CountValue(ulong _Count)
    {
        return _Count;
    }
    /// <summary>
    /// Same size routing as AllocateBytes, with the count treated as a byte count and the result
    /// typed as sbyte*. A zero count yields null, so check the count before writing through the
    /// result.
    /// </summary>
    internal static unsafe sbyte* AllocateCount(NativeLayout.Allocator* @this, ulong _Count)
    {
        void* result;
        if (_Count == 0uL)
        {
            result = (void*)0;
            return (sbyte*)result;
        }
        if (_Count >= 4096uL)
        {
            result = AllocateLarge(_Count);
            return (sbyte*)result;
        }
        result = @new(_Count);
        return (sbyte*)result;
    }
    /// <summary>
    /// Reads the count behind _Count and allocates that many bytes through AllocateCount; the value
    /// behind _Count is not changed.
    /// </summary>
    internal static unsafe sbyte* AllocateFromCount(NativeLayout.Allocator* _Al, ulong* _Count)
    {
        return AllocateCount(_Al, *(ulong*)_Count);
    }
    /// <summary>
    /// Allocates one byte more than *_Capacity, then restores *_Capacity, so the caller's value is
    /// unchanged while the buffer has one spare byte past it. For example, capacity 15 allocates 16
    /// bytes and leaves 15. At ulong.MaxValue the increment wraps to 0, AllocateCount returns null,
    /// and the decrement restores the original value.
    /// </summary>
    internal static unsafe sbyte* AllocateWithGuard(NativeLayout.Allocator* _Al, ulong* _Capacity)
    {
        *_Capacity += 1;
        ulong capacity = *(ulong*)_Capacity;
        sbyte* buffer = AllocateCount(_Al, capacity);
        *_Capacity -= 1;
        return buffer;
    }
    internal static unsafe sbyte** AsBytePointer(sbyte** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Copies the pointer value held at _Val into _Obj; only the pointer is copied, not the bytes
    /// it points to.
    /// </summary>
    internal static unsafe void AssignBytePointer(sbyte** _Obj, sbyte** _Val)
    {
        *(sbyte**)_Obj = *(sbyte**)_Val;
    }
    internal static unsafe void DestroyProxy(NativeLayout._Fake_proxy_ptr_impl* proxy)
    {
    }
    /// <summary>
    /// Counterpart of NewPlacement. It does nothing, so the memory at _Where stays as it was.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* _Where, en.__clr_placement_new_t tag)
    {

    }
    /// <summary>
    /// Placement form: size is not used to allocate and _Where is returned as the address to build
    /// into, so the caller must supply a block of at least size bytes.
    /// </summary>
    internal static unsafe void* NewPlacement(ulong size, void* _Where, en.__clr_placement_new_t tag)
    {
        return _Where;
    }
    /// <summary>
    /// The Destroy methods for these layouts have empty bodies, so destruction releases nothing and
    /// the values stay in memory as they were.
    /// </summary>
    internal static unsafe void DestroyBxty(NativeLayout.abv._Bxty* value)
    {
    }
    internal static unsafe void DestroyAbv(NativeLayout.abv* value)
    {
    }
    internal static unsafe void DestroyAnn(NativeLayout.ann* value)
    {
    }
    /// <summary>
    /// Reinterprets the address; no bytes are moved.
    /// </summary>
    internal static unsafe NativeLayout.adr* AsAdr(NativeLayout.ann* @this)
    {
        return (NativeLayout.adr*)@this;
    }
    internal static unsafe NativeLayout.adr* AsAdrFromHashKeyValue(NativeLayout.HashKeyValue* @this)
    {
        return (NativeLayout.adr*)@this;
    }
    internal static unsafe void DestroyCharPointer(char** _Obj)
    {
    }
    internal static unsafe void DestroyAbvBxty(NativeLayout.abv._Bxty* value)
    {
    }
    /// <summary>
    /// Copies one UTF-16 code unit through a ushort write, so exactly two bytes move.
    /// </summary>
    internal static unsafe void AssignChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }
    internal static unsafe char* IdentityChar(char* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Treats the hash key-value record as an abv at the same address and asks GetHashKeyChars for
    /// its characters, so the key must start at the record's first byte.
    /// </summary>
    internal static unsafe char* GetAbvPointer(NativeLayout.HashKeyValue* @this)
    {
        return GetHashKeyChars((NativeLayout.abv*)@this);
    }
    internal static unsafe sbyte* IdentitySbyte(sbyte* _Ptr)
    {
        return _Ptr;
    }
    internal static unsafe NativeLayout.Allocator* IdentityAllocator(NativeLayout.Allocator* _Arg)
    {
        return _Arg;
    }
    internal static unsafe NativeLayout.Allocator* IdentityAllocatorAlt(NativeLayout.Allocator* _Arg)
    {
        return _Arg;
    }
    internal static unsafe void InitContainer(NativeLayout._Container_base0* container, NativeLayout._Fake_allocator* allocator)
    {
    }
    internal static unsafe NativeLayout.abw* IdentityAbw(NativeLayout.abw* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// No fields are exchanged, so both containers keep their own contents after a swap.
    /// </summary>
    internal static unsafe void SwapContainer(NativeLayout._Container_base0* container, NativeLayout._Container_base0* other)
    {
    }
    internal static unsafe void AssignMk(NativeLayout.mk* target, NativeLayout.mk* _Right)
    {
    }
    /// <summary>
    /// Same as NewPlacement without the tag: returns _Where and allocates nothing.
    /// </summary>
    internal static unsafe void* NewAt(ulong _Size, void* _Where)
    {
        return _Where;
    }
    internal static unsafe sbyte** IdentityBytePointerAlt(sbyte** _Val)
    {
        return _Val;
    }
    internal static unsafe sbyte** IdentityBytePointerArg(sbyte** _Arg)
    {
        return _Arg;
    }
    internal static unsafe void AssignBytePointerAlt(sbyte** _Obj, sbyte** _Val)
    {
        *(sbyte**)_Obj = *(sbyte**)_Val;
    }
    internal static unsafe void DestroyAbw(NativeLayout.abw* value)
    {
    }
    internal static unsafe void DestroyAbwBxty(NativeLayout.abw._Bxty* value)
    {
    }
    internal static unsafe void DestroyAbwAlt(NativeLayout.abw* value)
    {
    }
    internal static unsafe void DestroyAoi(NativeLayout.aoi* value)
    {
    }
    internal static unsafe void DestroyContainer(NativeLayout._Container_base0* container)
    {
    }
    internal static unsafe NativeLayout.Allocator* AsAllocatorFromAoi(NativeLayout.aoi* @this)
    {
        return (NativeLayout.Allocator*)@this;
    }
    internal static unsafe NativeLayout.Allocator* AsAllocatorFromMkAlt(NativeLayout.mk* @this)
    {
        return (NativeLayout.Allocator*)@this;
    }
    internal static unsafe void DestroyBytePointer(sbyte** _Obj)
    {
    }
    internal static unsafe void DestroyAbwBxtyAlt(NativeLayout.abw._Bxty* value)
    {
    }
    /// <summary>
    /// Copies a single byte.
    /// </summary>
    internal static unsafe void AssignSbyte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }
    /// <summary>
    /// The GWS event handlers in this block have empty bodies, so each notification returns at once
    /// and no argument is changed, including any IGWSEventHandled passed in.
    /// </summary>
    internal static unsafe void OnGwsOpened(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsClosed(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsSaved(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnFsAttributesChanged(AbstractGWSEvents* @this, IGWS* gws, char* name, _EGwsFSAttributes attributes)
    {
    }
    internal static unsafe void OnGwsRenamed(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsDeleted(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsFlagChanged(AbstractGWSEvents* @this, IGWS* gws, char* name, bool flag)
    {
    }
    internal static unsafe void OnGwsLoaded(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsCopied(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName)
    {
    }
    internal static unsafe void OnGwsLocked(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsUnlocked(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsValidated(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnLsAttributesChanged(AbstractGWSEvents* @this, IGWS* gws, char* name, _EGwsLSAttributes attributes)
    {
    }
    internal static unsafe void OnLsAttributesSet(AbstractGWSEvents* @this, IGWS* gws, char* name, _EGwsLSAttributes attributes)
    {
    }
    internal static unsafe void OnLsFlagChanged(AbstractGWSEvents* @this, IGWS* gws, char* name, bool flag)
    {
    }
    internal static unsafe void OnExtentChanged(AbstractGWSEvents* @this, IGWS* gws, char* name, FdoIEnvelope* extent)
    {
    }
    internal static unsafe void OnFeatureUpdating(AbstractGWSEvents* @this, IGWSObject* owner, IGWSMutableFeature* feature, IGWSEventHandled* handled, bool flag)
    {
    }
    internal static unsafe void OnFeatureAdded(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, bool flag)
    {
    }
    internal static unsafe void OnFeatureAddedEx(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, bool flag, bool otherFlag)
    {
    }
    internal static unsafe void OnFeatureMoving(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, IGWSObject* newOwner, IGWSMutableFeature* newFeature, IGWSEventHandled* handled, bool flag)
    {
    }
    internal static unsafe void OnFeatureReplaced(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, IGWSObject* newOwner, IGWSFeature* newFeature, bool flag)
    {
    }
    internal static unsafe void OnFeatureReplacedEx(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, IGWSObject* newOwner, IGWSFeature* newFeature, bool flag, bool otherFlag)
    {
    }
    internal static unsafe void OnFeatureDeleting(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, IGWSEventHandled* handled, bool flag)
    {
    }
    internal static unsafe void OnFeatureDeleted(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, bool flag)
    {
    }
    internal static unsafe void OnFeatureDeletedEx(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature, bool flag, bool otherFlag)
    {
    }
    internal static unsafe void OnLayersReordering(AbstractGWSEvents* @this, IGWSLayerSource* layerSource, int* order, int count, IGWSEventHandled* handled)
    {
    }
    internal static unsafe void OnLayerReport(AbstractGWSEvents* @this, IGWSLayerSource* layerSource, IGWSFeatureReport* report)
    {
    }
    internal static unsafe void OnGwsClosing(AbstractGWSEvents* @this, IGWS* gws, bool flag, IGWSEventHandled* handled)
    {
    }
    internal static unsafe void OnGwsSaving(AbstractGWSEvents* @this, IGWS* gws, _EGwsSaveMode saveMode)
    {
    }
    internal static unsafe void OnGwsActivated(AbstractGWSEvents* @this, IGWS* gws)
    {
    }
    internal static unsafe void OnGwsSelected(AbstractGWSEvents* @this, IGWS* gws, char* name)
    {
    }
    internal static unsafe void OnGwsRelated(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName)
    {
    }
    internal static unsafe void OnGwsMoved(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName, char* thirdName)
    {
    }
    internal static unsafe void OnGwsMerged(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName, char* thirdName)
    {
    }
    internal static unsafe void OnGwsSplit(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName, char* thirdName)
    {
    }
    internal static unsafe void OnGwsExporting(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName, IGWSEventHandled* handled)
    {
    }
    internal static unsafe void OnGwsImported(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName)
    {
    }
    internal static unsafe void OnGwsConverted(AbstractGWSEvents* @this, IGWS* gws, char* name, char* otherName)
    {
    }
    internal static unsafe void OnFeatureFetching(AbstractGWSEvents* @this, IGWSObject* owner, GWSExtendedFeatureId* featureId, IGWSEventHandled* handled)
    {
    }
    internal static unsafe void OnFeatureFetched(AbstractGWSEvents* @this, IGWSObject* owner, IGWSFeature* feature)
    {
    }
    internal static unsafe void OnFeatureIdResolved(AbstractGWSEvents* @this, IGWSObject* owner, GWSExtendedFeatureId* featureId)
    {
    }
    internal static unsafe void OnGwsRefreshing(AbstractGWSEvents* @this, IGWS* gws, char* name, IGWSEventHandled* handled)
    {
    }
    internal static unsafe void OnGwsDirtyChanged(AbstractGWSEvents* @this, IGWS* gws, bool flag)
    {
    }
    internal static unsafe void OnGwsReadOnlyChanged(AbstractGWSEvents* @this, IGWS* gws, bool flag)
    {
    }
    /// <summary>
    /// The project reactor callbacks likewise have empty bodies and change none of their arguments,
    /// including the bool* passed to OnMapDMMapSaving.
    /// </summary>
    internal static unsafe void OnMapDMMapOpened(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMMap* map)
    {
    }
    internal static unsafe void OnMapDMMapChanged(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMMap* map, bool flag)
    {
    }
    internal static unsafe void OnMapDMMapClosed(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMMap* map)
    {
    }
    internal static unsafe void OnStyleCategoryAdded(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyleLibrary* library, AcMapDMStyleCategory* category)
    {
    }
    internal static unsafe void OnStyleCategoryChanged(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyleLibrary* library, AcMapDMStyleCategory* category, bool flag)
    {
    }
    internal static unsafe void OnStyleCategoryRemoved(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyleCategory* category)
    {
    }
    internal static unsafe void OnStyleAdded(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyleCategory* category, AcMapDMStyle* style)
    {
    }
    internal static unsafe void OnStyleChanged(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyle* style, bool flag)
    {
    }
    internal static unsafe void OnObjectAdded(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcDbObject* obj, uint id)
    {
    }
    internal static unsafe void OnStyleObjectAdded(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMStyleCategory* category, AcDbObject* obj)
    {
    }
    internal static unsafe void OnStyleObjectChanged(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcDbObject* obj, bool flag)
    {
    }
    internal static unsafe void OnMapDMMapSaving(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcMapDMMap* map, bool* flag)
    {
    }
    internal static unsafe void OnDatabaseObjectErased(DataConnectMapReactorsHandler.MapDMProjectReactorExImpl* @this, AcDbDatabase* database, AcDbObjectId objectId)
    {
    }
    /// <summary>
    /// The same holds for the map reactor callbacks: each returns without acting on its arguments.
    /// </summary>
    internal static unsafe void OnMapObjectAdded(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcDbObject* obj)
    {
    }
    internal static unsafe void OnElementStyleChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMElement* element, AcMapDMStyleReference* styleReference, double value)
    {
    }
    internal static unsafe void OnStyleReferenceChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMStyleReference* styleReference, bool flag)
    {
    }
    internal static unsafe void OnStyleReferenceAdded(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMStyleReference* styleReference)
    {
    }
    internal static unsafe void OnMapStyleAdded(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMStyle* style)
    {
    }
    internal static unsafe void OnMapObjectChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcDbObject* obj, bool flag)
    {
    }
    internal static unsafe void OnMapStyleRemoved(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMStyle* style)
    {
    }
    internal static unsafe void OnMapViewChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMMap* map, double first, double second)
    {
    }
    internal static unsafe void OnMapScaleChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, double value, bool flag)
    {
    }
    internal static unsafe void OnMapRotated(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, double value)
    {
    }
    internal static unsafe void OnMapRefreshed(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMMap* map)
    {
    }
    internal static unsafe void OnStyleReferenceIdChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMStyleReference* styleReference, uint id)
    {
    }
    internal static unsafe void OnMapObjectIdChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcDbObject* obj, uint id)
    {
    }
    internal static unsafe void OnMapViewIdChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, AcMapDMMap* map, double first, double second, uint id)
    {
    }
    internal static unsafe void OnMapExtentChanged(DataConnectMapReactorsHandler.MapDMMapReactorExImpl* @this, double first, double second, uint id)
    {
    }
    /// <summary>
    /// Passes the extended reactor to FreeProjectReactor viewed as its base reactor type. The cast
    /// moves no bytes, so the address freed is the one passed in.
    /// </summary>
    internal static unsafe void ReleaseProjectReactor(AcMapDMProjectReactorEx* reactor)
    {
        FreeProjectReactor((AcMapDMProjectReactor*)reactor);
    }
    /// <summary>
    /// Same pattern as ReleaseProjectReactor, for the map reactor type and FreeMapReactor.
    /// </summary>
    internal static unsafe void ReleaseMapReactor(AcMapDMMapReactorEx* reactor)
    {
        FreeMapReactor((AcMapDMMapReactor*)reactor);
    }
    /// <summary>
    /// Builds a managed copy of the native path. new string(char*) reads up to the first null
    /// character and returns an empty string for a null pointer, so the result is never null.
    /// </summary>
    internal static unsafe string GetAcadHelpPath()
    {
        return new string(GetAcadHelpFilePath());
    }
    /// <summary>
    /// Builds a bordered two-column panel, with the icon on the left and the centred message on the
    /// right, and adds it to parent's controls. Each call adds a new panel and leaves earlier ones
    /// in place. A null parent or message throws ArgumentNullException with no parameter name; a
    /// null icon falls back to the system warning icon.
    /// </summary>
    internal static void ShowMessagePanel(System.Windows.Forms.Control parent, string message, System.Drawing.Icon icon)
    {
        if (null != parent && message != null)
        {
            if (null == icon)
            {
                icon = System.Drawing.SystemIcons.Warning;
            }
            System.Drawing.Bitmap image = null;
            if (icon != null)
            {
                // The icon is converted to a bitmap because PictureBox.Image takes an Image, not
                // an Icon.
                image = System.Drawing.Bitmap.FromHicon(icon.Handle);
            }
            System.Windows.Forms.PictureBox pictureBox = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
            tableLayoutPanel.SuspendLayout();
            pictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            System.Drawing.Point points = new System.Drawing.Point(3, 3);
            pictureBox.Location = points;
            pictureBox.Name = "pictureBoxMsg";
            System.Drawing.Size size = new System.Drawing.Size(72, 72);
            pictureBox.Size = size;
            pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            pictureBox.TabIndex = 0;
            pictureBox.TabStop = false;
            if (image != null)
            {
                pictureBox.Image = image;
            }
            label.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            // With AutoSize off and Dock set to Fill, the label stretches over its cell and the
            // centred text wraps inside it instead of resizing the label.
            label.AutoSize = false;
            label.Dock = System.Windows.Forms.DockStyle.Fill;
            points = new System.Drawing.Point(3, 3);
            label.Location = points;
            System.Windows.Forms.Padding padding = new System.Windows.Forms.Padding(3);
            label.Margin = padding;
            label.Name = "labelMsg";
            size = new System.Drawing.Size(200, 20);
            label.Size = size;
            label.TabIndex = 0;
            label.TabStop = false;
            label.Text = message;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            tableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            tableLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            tableLayoutPanel.ColumnCount = 2;
            System.Windows.Forms.TableLayoutColumnStyleCollection columnStyleCollection = tableLayoutPanel.ColumnStyles;
            // The first column is fixed at the picture box's current width plus 12, so 72 + 12 =
            // 84 pixels; the second column auto-sizes to the label.
            System.Windows.Forms.ColumnStyle columnStyle = new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, pictureBox.Width + 12);
            columnStyleCollection.Add(columnStyle);
            columnStyleCollection = tableLayoutPanel.ColumnStyles;
            columnStyle = new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize);
            columnStyleCollection.Add(columnStyle);
            tableLayoutPanel.Controls.Add(pictureBox, 0, 0);
            tableLayoutPanel.Controls.Add(label, 1, 0);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            points = new System.Drawing.Point(3, 3);
            tableLayoutPanel.Location = points;
            tableLayoutPanel.Name = "tableLayoutPanelMsg";
            // A single auto-sized row holds both cells: the picture at column 0 and the label at
            // column 1.
            tableLayoutPanel.RowCount = 1;
            System.Windows.Forms.TableLayoutRowStyleCollection rowStyleCollection = tableLayoutPanel.RowStyles;
            System.Windows.Forms.RowStyle rowStyle = new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize);
            rowStyleCollection.Add(rowStyle);
            size = new System.Drawing.Size(200, 100);
            tableLayoutPanel.Size = size;
            tableLayoutPanel.TabIndex = 0;
            tableLayoutPanel.TabStop = false;
            // The panel is added to parent before EndInit and ResumeLayout, so with Dock set to
            // Fill its first real layout uses parent's size.
            parent.Controls.Add(tableLayoutPanel);
            ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
            // ResumeLayout(false) skips an immediate layout, and PerformLayout then runs it once
            // explicitly.
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            return;
        }
        // Reached only when parent or message is null.
        throw new ArgumentNullException();
    }
    internal static unsafe aqz* ReadAqz(ExtendedDescriptionPtr* @this)
    {
        return *(aqz**)@this;
    }
    /// <summary>
    /// Returns the holder's address as an interface-pointer slot, so a native call can write a
    /// description pointer into it; any pointer already there is not released.
    /// </summary>
    internal static unsafe IGWSExtendedFeatureDescription** AsExtendedDescriptionArray(ExtendedDescriptionPtr* @this)
    {
        return (IGWSExtendedFeatureDescription**)@this;
    }
    internal static unsafe IGWSExtendedFeatureDescription* ReadExtendedDescription(ExtendedDescriptionPtr* @this)
    {
        return *(IGWSExtendedFeatureDescription**)@this;
    }
    /// <summary>
    /// Zeroes the eight-byte slot, so ReadExtendedDescription then returns null; the previous
    /// pointer is dropped without release.
    /// </summary>
    internal static unsafe ExtendedDescriptionPtr* ClearExtendedDescription(ExtendedDescriptionPtr* @this)
    {
        *(long*)@this = 0L;
        return @this;
    }
    /// <summary>
    /// Exposes by address the same slot that ReadFeatureSource and WriteFeatureSource use, for
    /// calls that fill an out parameter.
    /// </summary>
    internal static unsafe IGWSFeatureSource** AsFeatureSourceArray(FeatureSourcePtr* @this)
    {
        return (IGWSFeatureSource**)@this;
    }
    internal static unsafe IGWSFeatureSource* ReadFeatureSource(FeatureSourcePtr* @this)
    {
        return *(IGWSFeatureSource**)@this;
    }
    /// <summary>
    /// Reads the layer-source slot typed as ara*; ReadLayerSource returns the same address as an
    /// IGWSLayerSource.
    /// </summary>
    internal static unsafe ara* ReadAra(GwsLayerSourceRef* @this)
    {
        return *(ara**)@this;
    }
    internal static unsafe IGWSLayerSource* ReadLayerSource(GwsLayerSourceRef* @this)
    {
        return *(IGWSLayerSource**)@this;
    }
}
