/*
 * Gives the publishing code small helpers over native buffers and objects. Several families of
 * containers are handled: strings with a 32-byte stride, items with a 40-byte stride, and
 * pointer-sized resource and 64-bit integer slots with an 8-byte stride. Each iterator or holder
 * is one pointer stored at offset 0, so begin, dereference, increment and compare all read or
 * write that single word. The allocators check the element count against a per-size bound before
 * calling @new. Failed native status codes and failed checks become a System.Exception with a
 * localized message. Objects are opened through acdbOpenObject.
 */
using System;
using System.Runtime.InteropServices;
using std;
using Autodesk.Gis.Map.MapPublish;
using ResourceManagement;


internal partial class Module1
{
	/// <summary>
	/// Returns an empty tag value used to pick the scalar-pointer overload of DestroyResourceRange;
	/// the two pointers are ignored.
	/// </summary>
	internal static unsafe std._Scalar_ptr_iterator_tag ResourcePtrCategory(AcMapMgpResource** first, AcMapMgpResource** last)
	{
		return default(std._Scalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Does nothing for any range. Resource slots are plain pointers, so destroying a range needs
	/// no per-element work here.
	/// </summary>
	internal static unsafe void DestroyResourceRange(AcMapMgpResource** _First, AcMapMgpResource** _Last, std.gt* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	/// <summary>
	/// A native status counts as success only when its first 32-bit word is zero; any other value,
	/// negative included, gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsOk(Acad.ErrorStatus* status)
	{
		return *(int*)status == 0;
	}

	/// <summary>
	/// The bounds are strict, so exactly 1E-06 or -1E-06 returns false; NaN also returns false
	/// because both comparisons fail.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool fuzzyZero(double num)
	{
		return num < 1E-06 && num > -1E-06;
	}

	internal static unsafe void ReleaseWritableObject(WritableAcDbObject* self)
	{
		fnj(self);
	}

	/// <summary>
	/// Passes the item to fer as a string pointer with true and 0. That makes the item's first
	/// bytes the string part fer works on.
	/// </summary>
	internal static unsafe void DestroyMapMgpItem(MapMgpItem* self)
	{
		fer((std.bz*)self, true, 0ul);
	}

	/// <summary>
	/// Runs frw on the list first, then frees the list itself only when bit 0 of flags is set. With
	/// flags 0 the storage stays allocated.
	/// </summary>
	internal static unsafe void* DeleteItemList(std.gz* self, uint flags)
	{
		frw(self);
		if ((flags & 0x1) != 0)
		{
			delete(self);
		}
		// The same address comes back whether or not it was freed, so a caller that passed bit 0
		// must not use the result afterwards.
		return self;
	}

	/// <summary>
	/// The plot engine pointer is read from the first pointer-sized field of the Publish object.
	/// </summary>
	internal static unsafe AcPlPlotEngine* GetPlotEngine(Publish* self)
	{
		return *(AcPlPlotEngine**)self;
	}

	/// <summary>
	/// Copies _Right into self by calling fer on self and then fky. The pointer check makes
	/// assigning a string to itself return at once, so the source never goes through fer before it
	/// is read.
	/// </summary>
	internal static unsafe std.bz* AssignString(std.bz* self, std.bz* _Right)
	{
		if (self != _Right)
		{
			fer(self, true, 0ul);
			fky(self, _Right);
		}
		return self;
	}

	/// <summary>
	/// A vector's begin is its first stored pointer, copied into the caller's iterator, which is
	/// then returned.
	/// </summary>
	internal static unsafe std.hj* StringVectorBegin(std.ca* self, std.hj* result)
	{
		*(IntPtr*)result = *(IntPtr*)self;
		return result;
	}

	/// <summary>
	/// Indexes without a bounds check: each element is 32 bytes from a base pointer read at offset
	/// 0. For example, _Pos 3 gives base + 96.
	/// </summary>
	internal static unsafe std.bz* StringVectorAt(std.ca* self, ulong _Pos)
	{
		return (std.bz*)((long)(_Pos * 32ul) + *(long*)self);
	}

	/// <summary>
	/// Zeroes the iterator's stored pointer, leaving it in the default, pointing-nowhere state.
	/// </summary>
	internal static unsafe std.hj* InitStringIterator(std.hj* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe std.bz* DerefStringIterator(std.hj* self)
	{
		return *(std.bz**)self;
	}

	/// <summary>
	/// Holds the raw pointer without taking or releasing any reference; the caller still owns the
	/// iterator object.
	/// </summary>
	internal static unsafe std.hl* SetAllItemsIterator(std.hl* self, AcMapDMAllItemsIterator* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}

	internal static unsafe AcMapDMAllItemsIterator* GetAllItemsIterator(std.hl* self)
	{
		return *(AcMapDMAllItemsIterator**)self;
	}

	internal static unsafe void DestroyItemList(std.gz* self)
	{
		frw(self);
	}

	internal static unsafe std.hm* ItemListBegin(std.gz* self, std.hm* result)
	{
		*(IntPtr*)result = *(IntPtr*)self;
		return result;
	}

	internal static unsafe std.hm* InitItemIterator(std.hm* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe MapMgpItem* DerefItemIterator(std.hm* self)
	{
		return *(MapMgpItem**)self;
	}

	/// <summary>
	/// True when the two stored pointers differ. This is the negation of ItemConstIteratorsEqual.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ItemConstIteratorsDiffer(std.hn* self, std.hn* _Right)
	{
		return (byte)((byte)(*(IntPtr*)self == *(IntPtr*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
	}

	internal static unsafe IMapResource* DerefResourceIterator(std.ho* self)
	{
		return *(IMapResource**)self;
	}

	internal static unsafe IMapResource* ResourceIteratorArrow(std.ho* self)
	{
		return *(IMapResource**)self;
	}

	/// <summary>
	/// Hands the vector to fsj; nothing else is released here.
	/// </summary>
	internal static unsafe void DestroyInt64Vector(std.hp* self)
	{
		fsj(self);
	}

	internal static unsafe std.hq* Int64VectorBegin(std.hp* self, std.hq* result)
	{
		*(IntPtr*)result = *(IntPtr*)self;
		return result;
	}

	internal static unsafe long* DerefInt64Iterator(std.hq* self)
	{
		return *(long**)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Int64ConstIteratorsDiffer(std.hs* self, std.hs* _Right)
	{
		return (byte)((byte)(*(IntPtr*)self == *(IntPtr*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
	}

	internal static unsafe std.ht* SetPlotSettings(std.ht* self, AcDbPlotSettings* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}

	internal static unsafe AcDbPlotSettings* DerefPlotSettings(std.ht* self)
	{
		return *(AcDbPlotSettings**)self;
	}

	internal static unsafe AcDbPlotSettings* PlotSettingsArrow(std.ht* self)
	{
		return *(AcDbPlotSettings**)self;
	}

	/// <summary>
	/// The orphaning hooks do nothing, so existing iterators are never updated or invalidated by
	/// these calls.
	/// </summary>
	internal static unsafe void OrphanStringRange(std.ca* self, std.bz* first, std.bz* last)
	{
	}

	internal static unsafe void OrphanResourceRange(std.gp* self, AcMapMgpResource** first, AcMapMgpResource** last)
	{
	}

	/// <summary>
	/// Points the iterator at _Parg. The container pointer is accepted but never recorded, so no
	/// check ties the iterator to its vector.
	/// </summary>
	internal static unsafe std.hj* InitStringIterator(std.hj* self, std.bz* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Moves one 32-byte element forward, matching the stride in StringVectorAt. Starting at
	/// address A, one call leaves A + 32.
	/// </summary>
	internal static unsafe std.hj* IncrementStringIterator(std.hj* self)
	{
		*(long*)self = *(long*)self + 32L;
		return self;
	}

	/// <summary>
	/// Clears the holder's pointer to zero; whatever it held before is not freed here.
	/// </summary>
	internal static unsafe std.bv* ResetHolder(std.bv* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Stores the iterator pointer in the holder's first field; AsIteratorHolder later reinterprets
	/// the same memory.
	/// </summary>
	internal static unsafe std.hu* SetAllItemsIteratorHolder(std.hu* self, AcMapDMAllItemsIterator* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}

	internal static unsafe void OrphanItemRange(std.gz* self, MapMgpItem* first, MapMgpItem* last)
	{
	}

	/// <summary>
	/// The allocator holds no state, so initializing or rewrapping it only returns the pointer it
	/// was given.
	/// </summary>
	internal static unsafe std.hv* InitItemAllocator(std.hv* self)
	{
		return self;
	}

	internal static unsafe std.hx* GetWrappedItemAllocator(std.hw* self, std.hx* result)
	{
		return result;
	}

	internal static unsafe std.hm* InitItemIterator(std.hm* self, MapMgpItem* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Items are 40 bytes apart, so after two calls from address A the iterator holds A + 80.
	/// </summary>
	internal static unsafe std.hm* IncrementItemIterator(std.hm* self)
	{
		*(long*)self = *(long*)self + 40L;
		return self;
	}

	internal static unsafe std.hn* InitItemConstIterator(std.hn* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe MapMgpItem* DerefItemConstIterator(std.hn* self)
	{
		return *(MapMgpItem**)self;
	}

	/// <summary>
	/// Equality compares only the stored addresses, not the items they point to.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ItemConstIteratorsEqual(std.hn* self, std.hn* _Right)
	{
		return (byte)(*(IntPtr*)self == *(IntPtr*)_Right ? 1 : 0) != 0;
	}

	internal static unsafe IMapResource* DerefResourcePtrIterator(std.ia* self)
	{
		return *(IMapResource**)self;
	}

	internal static unsafe void OrphanInt64Range(std.hp* self, long* first, long* last)
	{
	}

	internal static unsafe std.ib* InitInt64Allocator(std.ib* self)
	{
		return self;
	}

	internal static unsafe std.ie* GetWrappedInt64Allocator(std.ic* self, std.ie* result)
	{
		return result;
	}

	internal static unsafe std.hq* InitInt64Iterator(std.hq* self, long* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Steps by 8 bytes, the size of one long.
	/// </summary>
	internal static unsafe std.hq* IncrementInt64Iterator(std.hq* self)
	{
		*(long*)self = *(long*)self + 8L;
		return self;
	}

	internal static unsafe long* DerefInt64ConstIterator(std.hs* self)
	{
		return *(long**)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Int64ConstIteratorsEqual(std.hs* self, std.hs* _Right)
	{
		return (byte)(*(IntPtr*)self == *(IntPtr*)_Right ? 1 : 0) != 0;
	}

	/// <summary>
	/// The bound 2305843009213693951 is the largest count whose size at 8 bytes per slot still fits
	/// in a ulong.
	/// </summary>
	internal static unsafe ulong ResourceVectorMaxSize(std.gp* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe std.ij* InitIteratorHolder(std.ij* self)
	{
		return self;
	}

	/// <summary>
	/// Casts the holder in place, with no copy; both views share the same first pointer field.
	/// </summary>
	internal static unsafe std.ij* AsIteratorHolder(std.hu* self)
	{
		return (std.ij*)self;
	}

	/// <summary>
	/// The bound 461168601842738790 keeps a count of 40-byte items below ulong overflow. The next
	/// count up, multiplied by 40, would exceed ulong.MaxValue.
	/// </summary>
	internal static unsafe ulong ItemListMaxSize(std.gz* self)
	{
		return 461168601842738790ul;
	}

	internal static unsafe std.hx* InitWrappedItemAllocator(std.hx* self)
	{
		return self;
	}

	/// <summary>
	/// Frees the block with delete whatever _Count is; the count is not used.
	/// </summary>
	internal static unsafe void DeallocateWrappedItems(std.hx* self, MapMgpItem* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	internal static unsafe std.hn* InitItemConstIterator(std.hn* self, MapMgpItem* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.hn* IncrementItemConstIterator(std.hn* self)
	{
		*(long*)self = *(long*)self + 40L;
		return self;
	}

	/// <summary>
	/// Does nothing, so comparing iterators from different containers is not detected.
	/// </summary>
	internal static unsafe void CheckItemConstIterators(std.hn* self, std.hn* other)
	{
	}

	internal static unsafe ulong Int64VectorMaxSize(std.hp* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe void ReleaseInt64VectorRange(std.hp* self, long* _First, long* _Last)
	{
	}

	internal static unsafe std.ie* InitWrappedInt64Allocator(std.ie* self)
	{
		return self;
	}

	internal static unsafe void DeallocateWrappedInt64s(std.ie* self, long* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	internal static unsafe std.hs* InitInt64ConstIterator(std.hs* self, long* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.hs* IncrementInt64ConstIterator(std.hs* self)
	{
		*(long*)self = *(long*)self + 8L;
		return self;
	}

	internal static unsafe void CheckInt64ConstIterators(std.hs* self, std.hs* other)
	{
	}

	/// <summary>
	/// Returns null for a count of zero without allocating anything.
	/// </summary>
	internal static unsafe AcMapMgpResource** AllocateWrappedResources(std.gt* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			// The bound test comes first, so _Count * 8 is only evaluated when it cannot overflow.
			// Past the bound, or when @new returns null, hhh is called and null is returned.
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (AcMapMgpResource**)result;
	}

	internal static unsafe ulong WrappedResourceAllocatorMaxSize(std.gt* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe void DeallocateItems(std.hv* self, MapMgpItem* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	internal static unsafe MapMgpItem* AllocateWrappedItems(std.hx* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			// The multiplication by 40 happens only after the count passes the 461168601842738790
			// check.
			if (_Count > 461168601842738790ul || (result = @new(_Count * 40ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (MapMgpItem*)result;
	}

	internal static unsafe ulong WrappedItemAllocatorMaxSize(std.hx* self)
	{
		return 461168601842738790ul;
	}

	internal static unsafe void DeallocateInt64s(std.ib* self, long* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Allocates a block of 64-bit integers, 8 bytes each. A count of 5 requests 40 bytes.
	/// </summary>
	internal static unsafe long* AllocateWrappedInt64s(std.ie* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (long*)result;
	}

	internal static unsafe ulong WrappedInt64AllocatorMaxSize(std.ie* self)
	{
		return 2305843009213693951ul;
	}

	/// <summary>
	/// Same logic as AllocateWrappedResources, reached through the unwrapped allocator type.
	/// </summary>
	internal static unsafe AcMapMgpResource** AllocateResources(std.gw* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (AcMapMgpResource**)result;
	}

	internal static unsafe ulong ResourceAllocatorTraitsMaxSize(std.gw* _Al)
	{
		return 2305843009213693951ul;
	}

	/// <summary>
	/// Item allocation through the unwrapped allocator, using the same bound and 40-byte size as
	/// AllocateWrappedItems.
	/// </summary>
	internal static unsafe MapMgpItem* AllocateItems(std.hv* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 461168601842738790ul || (result = @new(_Count * 40ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (MapMgpItem*)result;
	}

	internal static unsafe ulong ItemAllocatorTraitsMaxSize(std.hv* _Al)
	{
		return 461168601842738790ul;
	}

	internal static unsafe long* AllocateInt64s(std.ib* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (long*)result;
	}

	internal static unsafe ulong Int64AllocatorTraitsMaxSize(std.ib* _Al)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe ulong ResourceAllocatorMaxSize(std.gw* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe ulong ItemAllocatorMaxSize(std.hv* self)
	{
		return 461168601842738790ul;
	}

	internal static unsafe ulong Int64AllocatorMaxSize(std.ib* self)
	{
		return 2305843009213693951ul;
	}

	/// <summary>
	/// True only when ffc returns exactly zero for the string and the character pointer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringEquals(std.bz* _Left, char* _Right)
	{
		return (byte)(ffc(_Left, _Right) == 0 ? 1 : 0) != 0;
	}

	/// <summary>
	/// Any nonzero status word throws. The message is the same localized text whatever the code, so
	/// the numeric status is not carried in the exception.
	/// </summary>
	internal static unsafe void CheckStatus(Acad.ErrorStatus* status)
	{
		if ((byte)(*(int*)status == 0 ? 1 : 0) == 0)
		{
			throw new global::System.Exception(global::Autodesk.Gis.Map.MapPublish.LocalizedStrings.GetString("ErrorMessage.MapPublishUnknownError"));
		}
	}

	/// <summary>
	/// Dereferences value before the check, so value itself must point to readable memory even when
	/// the stored pointer is null.
	/// </summary>
	internal static unsafe void CheckString(char** value)
	{
		if (!fxw(*value))
		{
			throw new global::System.Exception(global::Autodesk.Gis.Map.MapPublish.LocalizedStrings.GetString("ErrorMessage.MapPublishUnknownError"));
		}
	}

	/// <summary>
	/// Throws when fxx rejects the stored plot-settings pointer; otherwise it returns without
	/// changing anything.
	/// </summary>
	internal static unsafe void CheckPlotSettings(AcDbPlotSettings** value)
	{
		if (!fxx(*value))
		{
			throw new global::System.Exception(global::Autodesk.Gis.Map.MapPublish.LocalizedStrings.GetString("ErrorMessage.MapPublishUnknownError"));
		}
	}

	/// <summary>
	/// Same check pattern for a plot-settings validator, with the test done by fxy.
	/// </summary>
	internal static unsafe void CheckPlotSettingsValidator(AcDbPlotSettingsValidator** value)
	{
		if (!fxy(*value))
		{
			throw new global::System.Exception(global::Autodesk.Gis.Map.MapPublish.LocalizedStrings.GetString("ErrorMessage.MapPublishUnknownError"));
		}
	}

	/// <summary>
	/// Each Open helper casts its typed out-pointer to AcDbObject** and passes a per-type value
	/// from a helper (hlf here) as the last argument. The status is returned unchanged for
	/// CheckStatus or IsOk to test.
	/// </summary>
	internal static unsafe Acad.ErrorStatus OpenViewportTableRecord(AcDbViewportTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
	{
		return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hlf());
	}

	/// <summary>
	/// The forward and move helpers return their argument unchanged; they only fix the pointer type
	/// for the call that follows.
	/// </summary>
	internal static unsafe std.bz* ForwardString(std.bz* _Val)
	{
		return _Val;
	}

	internal static unsafe std.bz* MoveString(std.bz* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Passes the wrapped allocator to fzh reinterpreted as the plain allocator type, so both
	/// string construct paths end in fzh.
	/// </summary>
	internal static unsafe void ConstructWrappedString(std.cg* self, std.bz* _Ptr, std.bz* _V0)
	{
		fzh((std.cf*)self, _Ptr, _V0);
	}

	internal static unsafe AcMapMgpResource** ForwardResource(AcMapMgpResource** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the pointer value from _V0 into the new slot. A null _Ptr skips the copy but still
	/// counts as constructed.
	/// </summary>
	internal static unsafe void ConstructWrappedResource(std.gt* self, AcMapMgpResource** _Ptr, AcMapMgpResource** _V0)
	{
		AcMapMgpResource** saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(long*)_Ptr = *(long*)_V0;
			}
			constructed = true;
		}
		finally
		{
			// Only when the copy throws before constructed is set does delete run on the slot,
			// before the exception propagates.
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Copies the pointer without the try/finally guard used by ConstructWrappedResource.
	/// </summary>
	internal static unsafe void ConstructWrappedResourceValue(std.gt* self, AcMapMgpResource** _Ptr, AcMapMgpResource** _V0)
	{
		if (_Ptr != null)
		{
			*(IntPtr*)_Ptr = *(IntPtr*)_V0;
		}
	}

	internal static unsafe MapMgpItem* ForwardItem(MapMgpItem* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Builds the item in place with fnw from _V0. If fnw throws, the finally block calls delete on
	/// the target address.
	/// </summary>
	internal static unsafe void ConstructWrappedItem(std.hx* self, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void ConstructWrappedItemMoved(std.hx* self, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe long* ForwardInt64(long* _Val)
	{
		return _Val;
	}

	internal static unsafe long* MoveInt64(long* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies a single long into the slot, guarded in the same way as the item constructors.
	/// </summary>
	internal static unsafe void ConstructWrappedInt64(std.ie* self, long* _Ptr, long* _V0)
	{
		long* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Destroying 64-bit integers needs no per-element work, so the range is left as is.
	/// </summary>
	internal static unsafe void DestroyInt64Range(long* _First, long* _Last, std.ie* _Al)
	{
	}

	/// <summary>
	/// A standalone allocator for pointer slots. The hint argument only selects the element type
	/// and is never read.
	/// </summary>
	internal static unsafe AcMapMgpResource** AllocateResourceBlock(ulong _Count, AcMapMgpResource** typeHint)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (AcMapMgpResource**)result;
	}

	internal static unsafe MapMgpItem* AllocateItemBlock(ulong _Count, MapMgpItem* typeHint)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 461168601842738790ul || (result = @new(_Count * 40ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (MapMgpItem*)result;
	}

	internal static unsafe long* AllocateInt64Block(ulong _Count, long* typeHint)
	{
		void* result = null;
		if (_Count != 0ul)
		{
			if (_Count > 2305843009213693951ul || (result = @new(_Count * 8ul)) == null)
			{
				hhh();
				return null;
			}
		}
		return (long*)result;
	}

	/// <summary>
	/// Passes offset _Off, then 0 and ulong.MaxValue, to fxe and returns what fxe returns.
	/// </summary>
	internal static unsafe std.bz* InsertString(std.bz* self, ulong _Off, std.bz* _Right)
	{
		return fxe(self, _Off, _Right, 0ul, ulong.MaxValue);
	}

	internal static unsafe void ReleaseWrapper(jd* self)
	{
		fxp(self);
	}

	/// <summary>
	/// Character iterators are equal when their stored char pointers match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CharIteratorsEqual(std.bt* self, std.bt* _Right)
	{
		return (byte)(*(IntPtr*)self == *(IntPtr*)_Right ? 1 : 0) != 0;
	}

	/// <summary>
	/// Reads the buffer pointer from the first field of the object.
	/// </summary>
	internal static unsafe char* GetCharBuffer(std.gy* self)
	{
		return *(char**)self;
	}

	internal static unsafe char* DerefCharIterator(std.bt* self)
	{
		return *(char**)self;
	}

	internal static unsafe std.bz* ForwardStringArg(std.bz* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.bz* MoveStringArg(std.bz* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The unwrapped string construct calls fzh directly, like ConstructWrappedString.
	/// </summary>
	internal static unsafe void ConstructString(std.cf* _Al, std.bz* _Ptr, std.bz* _V0)
	{
		fzh(_Al, _Ptr, _V0);
	}

	internal static unsafe AcMapMgpResource** ForwardResourceArg(AcMapMgpResource** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the pointer from _V0 into _Ptr. The guard calls delete only when the copy does not
	/// finish.
	/// </summary>
	internal static unsafe void ConstructResource(std.gw* _Al, AcMapMgpResource** _Ptr, AcMapMgpResource** _V0)
	{
		AcMapMgpResource** saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(long*)_Ptr = *(long*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe AcMapMgpResource** MoveResourceArg(AcMapMgpResource** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// An unguarded pointer copy, used where no cleanup is needed if construction fails.
	/// </summary>
	internal static unsafe void ConstructResourceValue(std.gw* _Al, AcMapMgpResource** _Ptr, AcMapMgpResource** _V0)
	{
		if (_Ptr != null)
		{
			*(IntPtr*)_Ptr = *(IntPtr*)_V0;
		}
	}

	internal static unsafe MapMgpItem* ForwardItemArg(MapMgpItem* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs an item in place with fnw. It has the same shape as the wrapped item constructors
	/// but takes the unwrapped allocator.
	/// </summary>
	internal static unsafe void ConstructItem(std.hv* _Al, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe MapMgpItem* MoveItemArg(MapMgpItem* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructItemMoved(std.hv* _Al, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void ConstructInt64(std.ib* _Al, long* _Ptr, long* _V0)
	{
		long* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Passes a default non-scalar tag and 0 to fzm, which does the copy and returns the end of the
	/// written destination range.
	/// </summary>
	internal static unsafe std.bz* UninitializedCopyStrings(std.bz* _First, std.bz* _Last, std.bz* _Dest, std.cg* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return fzm(_First, _Last, _Dest, _Al, 0L, category);
	}

	/// <summary>
	/// Items get the non-scalar tag because constructing them goes through fnw rather than a plain
	/// word copy.
	/// </summary>
	internal static unsafe std._Nonscalar_ptr_iterator_tag ItemPtrCategory(MapMgpItem* first, MapMgpItem* last)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Delegates the item range copy to fzr in the same way UninitializedCopyStrings uses fzm.
	/// </summary>
	internal static unsafe MapMgpItem* UninitializedCopyItems(MapMgpItem* _First, MapMgpItem* _Last, MapMgpItem* _Dest, std.hx* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return fzr(_First, _Last, _Dest, _Al, 0L, category);
	}

	/// <summary>
	/// Longs get the scalar tag, which chooses the empty DestroyInt64Range overload.
	/// </summary>
	internal static unsafe std._Scalar_ptr_iterator_tag Int64PtrCategory(long* first, long* last)
	{
		return default(std._Scalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyInt64Range(long* _First, long* _Last, std.ie* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	/// <summary>
	/// Copies one pointer into a slot that is not null, with no cleanup path.
	/// </summary>
	internal static unsafe void ConstructResourceCopy(std.gw* self, AcMapMgpResource** _Ptr, AcMapMgpResource** _Val)
	{
		if (_Ptr != null)
		{
			*(IntPtr*)_Ptr = *(IntPtr*)_Val;
		}
	}

	internal static unsafe void ConstructItemValue(std.hv* self, MapMgpItem* _Ptr, MapMgpItem* _Val)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _Val);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Opens a DM item through the shared acdbOpenObject path, with hkt supplying the type
	/// argument.
	/// </summary>
	internal static unsafe Acad.ErrorStatus OpenDMItem(AcMapDMItem** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
	{
		return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hkt());
	}

	internal static unsafe Acad.ErrorStatus OpenBlockTableRecord(AcDbBlockTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
	{
		return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hlg());
	}

	internal static unsafe Acad.ErrorStatus OpenPlotSettings(AcDbPlotSettings** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
	{
		return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hlh());
	}

	internal static unsafe Acad.ErrorStatus OpenBlockReference(AcDbBlockReference** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
	{
		return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hle());
	}

	internal static unsafe void ConstructResourceMoved(std.gw* self, AcMapMgpResource** _Ptr, AcMapMgpResource** _V0)
	{
		AcMapMgpResource** saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(long*)_Ptr = *(long*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void ConstructItemCopy(std.hv* self, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void ConstructInt64Copy(std.ib* self, long* _Ptr, long* _V0)
	{
		long* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// The null-pointer helpers return null whatever is passed in; the argument only fixes the
	/// return type.
	/// </summary>
	internal static unsafe std.bz* NullStringPointer(std.bz* value)
	{
		return null;
	}

	internal static unsafe AcMapMgpResource** NullResourcePointer(AcMapMgpResource** value)
	{
		return null;
	}

	/// <summary>
	/// Items are destroyed by handing them to fer as strings, the same call DestroyMapMgpItem
	/// makes.
	/// </summary>
	internal static unsafe void DestroyWrappedItem(std.hx* self, MapMgpItem* _Ptr)
	{
		fer((std.bz*)_Ptr, true, 0ul);
	}

	internal static unsafe MapMgpItem* NullItemPointer(MapMgpItem* value)
	{
		return null;
	}

	internal static unsafe long* NullInt64Pointer(long* value)
	{
		return null;
	}

	/// <summary>
	/// Element destruction through the unwrapped allocator, with the same fer call as
	/// DestroyWrappedItem.
	/// </summary>
	internal static unsafe void DestroyItem(std.hv* _Al, MapMgpItem* _Ptr)
	{
		fer((std.bz*)_Ptr, true, 0ul);
	}

	internal static unsafe void ConstructWrappedItemCopy(std.hx* self, MapMgpItem* _Ptr, MapMgpItem* _V0)
	{
		MapMgpItem* saved = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				fnw(_Ptr, _V0);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)saved, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Another entry point for destroying one item; it calls fer exactly as DestroyItem does.
	/// </summary>
	internal static unsafe void DestroyItemElement(std.hv* self, MapMgpItem* _Ptr)
	{
		fer((std.bz*)_Ptr, true, 0ul);
	}
}
