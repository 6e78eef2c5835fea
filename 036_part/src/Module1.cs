/*
 * Wraps a resource manager in a thin forwarding layer and adds small container, iterator,
 * allocation and Win32/COM helpers. etr allocates a 216-byte implementation object, builds it with
 * ffh and stores its address in the first eight bytes of the ResourceManager. Every later
 * ResourceManager method reads that word back and passes its arguments to a matching routine, so
 * etr must run first. The allocators cap the element count so the byte size cannot overflow 64
 * bits before @new runs. The iterators compare or advance one stored address, and the last group
 * converts Win32 errors to HRESULTs and copies or moves BSTRs, VARIANTs and handles.
 */
using ResourceManagement;
using std;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1
{
        /// <summary>
        /// Builds an object in place at _Ptr by calling esw with _V0 and a zero third argument. A
        /// null _Ptr skips construction but still counts as success.
        /// </summary>
        internal static unsafe void esv(je* h, iq* _Ptr, ir* _V0)
        {
            var place = _Ptr;
            var constructed = default(bool);
            try
            {
                // A null slot means there is nothing to build, so esw is skipped.
                if (_Ptr != null)
                {
                    esw(_Ptr, _V0, 0L);
                }
                // The flag is set only once esw returns. If esw throws, the finally block sees it
                // still false.
                constructed = true;
            }
            finally
            {
                // Releases the slot through the two-argument delete only when construction failed,
                // so a built object is never freed here.
                if (!constructed) { delete(place, _Ptr); }
            }
        }

        /// <summary>
        /// This and the handlers that follow take a listener and event arguments and do nothing, so
        /// any event routed to them is ignored.
        /// </summary>
        internal static unsafe void etb(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etc(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etd(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void ete(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etf(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etg(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void eth(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void eti(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etj(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etk(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etl(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etm(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etn(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void eto(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etp(IRMEventListener* h, RMEventArgs* args)
        {
        }

        internal static unsafe void etq(IRMEventListener* h, RMEventArgs* args)
        {
        }

        /// <summary>
        /// Gives h its implementation: allocates 216 bytes, runs ffh on them with h, and writes the
        /// resulting pointer into h's first word. It returns h so the call can be chained.
        /// </summary>
        internal static unsafe ResourceManager* etr(ResourceManager* h)
        {
            var memory = (ResourceManagerImp*)@new(216UL);
            var constructed = default(bool);
            var impl = default(ResourceManagerImp*);
            try
            {
                // If @new returns null, ffh is not called and a null implementation pointer is
                // stored. Later forwarders would then read zero from h.
                if (memory != null)
                {
                    impl = ffh(memory, h);
                }
                else
                {
                    impl = null;
                }
                // Marks a finished construction so the finally block keeps the memory.
                constructed = true;
            }
            finally
            {
                // Frees the raw 216 bytes only when ffh threw, so a failed build does not leak.
                if (!constructed) { delete(memory); }
            }

            *(long*)h = (long)impl;
            // The store runs after the try block, so h is written only on success or on a null
            // allocation.
            return h;
        }

        /// <summary>
        /// Like the forwarders below, this reads the implementation address from h's first word and
        /// passes the remaining arguments on unchanged. The RMStatus comes straight from the
        /// callee.
        /// </summary>
        internal static unsafe RMStatus etx(ResourceManager* h, la** ppEnumerator, bl* rstrUri)
        {
            return ffx(*(long*)h, ppEnumerator, rstrUri);
        }

        internal static unsafe RMStatus ety(ResourceManager* h, lb* mapResources, bl* rstrUri)
        {
            return ffo(*(long*)h, mapResources, rstrUri);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool etz(ResourceManager* h)
        {
            return fge(*(long*)h);
        }

        internal static unsafe RMStatus eua(ResourceManager* h, la** ppEnum)
        {
            return fgn(*(long*)h, ppEnum);
        }

        internal static unsafe RMStatus eub(ResourceManager* h, IMapResource* pResource, bl* rstrUrl, SaveOptions* options)
        {
            return fgo(*(long*)h, pResource, rstrUrl, options);
        }

        /// <summary>
        /// This overload takes a collection instead of a single resource. It still goes to fgo, and
        /// the argument types pick the callee's overload.
        /// </summary>
        internal static unsafe RMStatus eub(ResourceManager* h, jt* colResources, bl* strUrl, SaveOptions* Options)
        {
            return fgo(*(long*)h, colResources, strUrl, Options);
        }

        /// <summary>
        /// Returns h unchanged and ignores A_0, so the assignment changes no state.
        /// </summary>
        internal static unsafe ju* eud(ju* h, ju* A_0)
        {
            return h;
        }

        /// <summary>
        /// The one-argument form of eub; it passes only the URL to fgo.
        /// </summary>
        internal static unsafe RMStatus eub(ResourceManager* h, bl* rstrUrl)
        {
            return fgo(*(long*)h, rstrUrl);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool eui(ResourceManager* h, bl* rstrUriRef)
        {
            return fgt(*(long*)h, rstrUriRef);
        }

        internal static unsafe uint euj(ResourceManager* h)
        {
            return fgu(*(long*)h);
        }

        internal static unsafe RMStatus euk(ResourceManager* h)
        {
            return fgv(*(long*)h);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool eul(ResourceManager* h, bl* strUri)
        {
            return fgw(*(long*)h, strUri);
        }

        /// <summary>
        /// Always passes false as the sixth argument of fgy, so callers of eum cannot set that
        /// flag.
        /// </summary>
        internal static unsafe RMStatus eum(ResourceManager* h, IMapResource* pResource, lc* colMetaData, [MarshalAs(UnmanagedType.U1)] bool bAutoDetectDependencies, char* pszAutoDetectTag)
        {
            return fgy(*(long*)h, pResource, colMetaData, bAutoDetectDependencies, pszAutoDetectTag, false);
        }

        /// <summary>
        /// Passes the two caller flags through and adds a fixed false as the fifth argument of fhg.
        /// </summary>
        internal static unsafe RMStatus eun(ResourceManager* h, bl* strUri, [MarshalAs(UnmanagedType.U1)] bool bForceRemoval, [MarshalAs(UnmanagedType.U1)] bool bRemoveChildren)
        {
            return fhg(*(long*)h, strUri, bForceRemoval, bRemoveChildren, false);
        }

        internal static unsafe RMStatus euo(ResourceManager* h, IMapResource* pResource, lc* colMetaData, [MarshalAs(UnmanagedType.U1)] bool bAutoDetectDependencies, char* pszAutoDetectTag)
        {
            return fhh(*(long*)h, pResource, colMetaData, bAutoDetectDependencies, pszAutoDetectTag);
        }

        internal static unsafe RMStatus eup(ResourceManager* h, bl* rstrOldUri, bl* rstrNewUri)
        {
            return fhi(*(long*)h, rstrOldUri, rstrNewUri);
        }

        internal static unsafe RMStatus euq(ResourceManager* h, bl* strUri, bl* strDataName, bl* strDataType, byte* pData, int dataSize)
        {
            return fir(*(long*)h, strUri, strDataName, strDataType, pData, dataSize);
        }

        internal static unsafe RMStatus eur(ResourceManager* h, byte** ppData, int* dataSize, bl* strDataType, bl* strUri, bl* strDataName)
        {
            return fis(*(long*)h, ppData, dataSize, strDataType, strUri, strDataName);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool eus(ResourceManager* h, bl* strUri, bl* strDataName)
        {
            return fiu(*(long*)h, strUri, strDataName);
        }

        internal static unsafe RMStatus eut(ResourceManager* h, bl* strUri, ld* resDataNames, ld* resDataTypes)
        {
            return fit(*(long*)h, strUri, resDataNames, resDataTypes);
        }

        internal static unsafe RMStatus euu(ResourceManager* h, bl* rstrUriRef, lc* colMetaData)
        {
            return fhk(*(long*)h, rstrUriRef, colMetaData);
        }

        internal static unsafe RMStatus euv(ResourceManager* h, bl* rstrUriRef, lc* colMetaData)
        {
            return fhl(*(long*)h, rstrUriRef, colMetaData);
        }

        internal static unsafe RMStatus euw(ResourceManager* h, IMapResource** rpResource, bl* rstrUriRef)
        {
            return fhm(*(long*)h, rpResource, rstrUriRef);
        }

        /// <summary>
        /// Passes null as the last argument of fhn; callers of eux cannot supply that value.
        /// </summary>
        internal static unsafe RMStatus eux(ResourceManager* h, la** ppEnum, bl* rstrUriRef)
        {
            return fhn(*(long*)h, ppEnum, rstrUriRef, null);
        }

        internal static unsafe RMStatus euy(ResourceManager* h, la** ppEnum, bl* rstrUriRef)
        {
            return fho(*(long*)h, ppEnum, rstrUriRef);
        }

        internal static unsafe RMStatus euz(ResourceManager* h, le* pColMetaData, bl* rstrUriRef)
        {
            return fhp(*(long*)h, pColMetaData, rstrUriRef);
        }

        internal static unsafe RMStatus eva(ResourceManager* h, le* pColMetaData, bl* rstrUriRef)
        {
            return fhq(*(long*)h, pColMetaData, rstrUriRef);
        }

        internal static unsafe RMStatus evb(ResourceManager* h, IUriSchemeHandler* pHandler)
        {
            return fhu(*(long*)h, pHandler);
        }

        internal static unsafe RMStatus evc(ResourceManager* h, IUriSchemeHandler* pHandler)
        {
            return fhv(*(long*)h, pHandler);
        }

        internal static unsafe RMStatus evd(ResourceManager* h, IMapResourceService* pService)
        {
            return fhw(*(long*)h, pService);
        }

        internal static unsafe RMStatus eve(ResourceManager* h, IMapResourceService* pService)
        {
            return fhy(*(long*)h, pService);
        }

        internal static unsafe RMStatus evf(ResourceManager* h, IMapResourceService** rpService, bl* resType)
        {
            return fhz(*(long*)h, rpService, resType);
        }

        /// <summary>
        /// The priority is passed as given; no range check happens here.
        /// </summary>
        internal static unsafe RMStatus evg(ResourceManager* h, IRMEventListener* pListener, int nPriorityDuringCallback)
        {
            return fia(*(long*)h, pListener, nPriorityDuringCallback);
        }

        internal static unsafe RMStatus evh(ResourceManager* h, IRMEventListener* pListener)
        {
            return fib(*(long*)h, pListener);
        }

        internal static unsafe RMStatus evi(ResourceManager* h, IMapResource* pClonedResource)
        {
            return fic(*(long*)h, pClonedResource);
        }

        /// <summary>
        /// Writes nothing back, so any failure in fiv is not reported to the caller.
        /// </summary>
        internal static unsafe void evj(ResourceManager* h, ce* stream)
        {
            fiv(*(long*)h, stream);
        }

        /// <summary>
        /// Copies the first word of the container h into t, giving t the same position, and returns
        /// t.
        /// </summary>
        internal static unsafe jp* evp(jv* h, jp* t)
        {
            *(ulong*)t = *(ulong*)h;
            return t;
        }

        /// <summary>
        /// Returns the address 32 bytes past the node pointer held in h's first word, where the
        /// node's value is read. Example: a node at 0x1000 yields 0x1020.
        /// </summary>
        internal static unsafe jw* evs(jp* h)
        {
            return (jw*)(*(long*)h + 32L);
        }

        /// <summary>
        /// Iterators differ when their stored node addresses differ, so this is the negation of
        /// ewq.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool evt(jq* h, jq* _Right)
        {
            return (*(ulong*)h == *(ulong*)_Right ? true : false) == false;
        }

        internal static unsafe void evx(jy* h)
        {
            exa(h);
        }

        /// <summary>
        /// Frees the block whose address is stored in h's first word; h itself is not cleared.
        /// </summary>
        internal static unsafe void evz(jz* h)
        {
            delete((void*)*(long*)h);
        }

        internal static unsafe void ewf(ka* h)
        {
            delete((void*)*(long*)h);
        }

        /// <summary>
        /// Stores the node address that exp finds for _Keyval in t and returns t.
        /// </summary>
        internal static unsafe jp* ewh(jv* h, jp* t, bl* _Keyval)
        {
            *(long*)t = (long)exp(h, _Keyval);
            return t;
        }

        internal static unsafe iv* ewl(jz* h, iv* t)
        {
            return t;
        }

        internal static unsafe kb* ewm(kb* h)
        {
            return h;
        }

        internal static unsafe void ewn(ke* h)
        {
            delete((void*)*(long*)h);
        }

        /// <summary>
        /// Sets the iterator to _Pnode. _Plist is accepted but not stored, since only one word is
        /// written.
        /// </summary>
        internal static unsafe jp* ewo(jp* h, kd* _Pnode, kf* _Plist)
        {
            *(long*)h = (long)_Pnode;
            return h;
        }

        /// <summary>
        /// Same 32-byte offset into the current node as evs, but for a jq iterator.
        /// </summary>
        internal static unsafe jw* ewp(jq* h)
        {
            return (jw*)(*(long*)h + 32L);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool ewq(jq* h, jq* _Right)
        {
            // Equal when both first words hold the same address.
            return *(ulong*)h == *(ulong*)_Right ? true : false;
        }

        internal static unsafe kd* ewr(kg* h)
        {
            return (kd*)*(long*)h;
        }

        internal static unsafe jr* ewt(jy* h, jr* t)
        {
            *(ulong*)t = *(ulong*)h;
            return t;
        }

        /// <summary>
        /// Takes a range of resource pointers and does nothing with it.
        /// </summary>
        internal static unsafe void ewz(jy* h, IMapResource** _First, IMapResource** _Last)
        {
        }

        internal static unsafe void exc(kh* h, kj* A_0)
        {
        }

        internal static unsafe kj* exd(kh* h, kj* t)
        {
            return t;
        }

        internal static unsafe kj* exe(kj* h, kj* t)
        {
            return t;
        }

        /// <summary>
        /// Frees the pointer array; _Count is not used, because delete needs only the address.
        /// </summary>
        internal static unsafe void exf(kj* h, IMapResource** _Ptr, ulong _Count)
        {
            delete(_Ptr);
        }

        /// <summary>
        /// Reinterprets the node value as a bl without copying it.
        /// </summary>
        internal static unsafe bl* exq(jv* h, jw* _Val)
        {
            return (bl*)_Val;
        }

        internal static unsafe void exs(ke* h, kd* _Pnode)
        {
            delete(_Pnode);
        }

        internal static unsafe jq* exu(jq* h, kd* _Pnode, kf* _Plist)
        {
            *(long*)h = (long)_Pnode;
            return h;
        }

        internal static unsafe km* ewt(jy* h, km* t)
        {
            *(ulong*)t = *(ulong*)h;
            return t;
        }

        /// <summary>
        /// Largest element count whose size in 8-byte pointers still fits in 64 bits:
        /// 2305843009213693951 * 8 is just under 2^64.
        /// </summary>
        internal static unsafe ulong exw(jy* h)
        {
            return 2305843009213693951UL;
        }

        internal static unsafe void exy(ki* h, IMapResource** _Ptr, ulong __unnamed001)
        {
            delete(_Ptr);
        }

        internal static unsafe kj* exz(kj* h)
        {
            return h;
        }

        internal static unsafe kj* exz(kj* h, ki* _Right)
        {
            return h;
        }

        internal static unsafe IMapResource** eya(kj* h, ulong _Count)
        {
            var memory = default(void*);
            // A zero count leaves memory null but skips the failure branch, so gxf runs only for
            // real failures.
            if (_Count != 0UL)
            {
                // Without this check _Count * 8 could wrap around and request a tiny block.
                if (_Count <= 2305843009213693951UL)
                {
                    memory = @new(_Count * 8UL);
                }

                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (IMapResource**)memory;
        }

        internal static unsafe ki* eyb(ki* h, ki* _Al)
        {
            return h;
        }

        /// <summary>
        /// Sets the pointer iterator to null.
        /// </summary>
        internal static unsafe km* eyd(km* h)
        {
            *(ulong*)h = 0UL;
            return h;
        }

        internal static unsafe IMapResource** eye(km* h)
        {
            return (IMapResource**)*(long*)h;
        }

        /// <summary>
        /// Moves to the next element by adding one pointer size, 8 bytes, to the stored address.
        /// </summary>
        internal static unsafe km* eyf(km* h)
        {
            *(ulong*)h = *(ulong*)h + 8UL;
            return h;
        }

        internal static unsafe jr* eyg(jr* h, IMapResource** _Parg, _Container_base0* _Pvector)
        {
            *(long*)h = (long)_Parg;
            return h;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool eyh(jr* h, jr* _Right)
        {
            return *(ulong*)h == *(ulong*)_Right ? true : false;
        }

        /// <summary>
        /// eyj, eym and eyl return the first, second and third pointer-sized fields, at offsets 0,
        /// 8 and 16, of the block whose address h holds.
        /// </summary>
        internal static unsafe kd** eyj(jv* h)
        {
            return (kd**)*(long*)h;
        }

        internal static unsafe kd** eyl(jv* h)
        {
            return (kd**)(*(long*)h + 16L);
        }

        internal static unsafe kd** eym(jv* h)
        {
            return (kd**)(*(long*)h + 8L);
        }

        internal static unsafe kr* eyp(ke* h, kr* t)
        {
            return t;
        }

        internal static unsafe void eyq(kr* h, kd* _Ptr, ulong _Count)
        {
            delete(_Ptr);
        }

        /// <summary>
        /// Treats the node's first word as a node-pointer slot and returns its address.
        /// </summary>
        internal static unsafe kd** eyt(kd* _Pnode)
        {
            return (kd**)_Pnode;
        }

        /// <summary>
        /// Runs ezj on the iterator's storage and returns h, so callers can chain the result.
        /// </summary>
        internal static unsafe jq* exv(jq* h)
        {
            ezj((kg*)h);
            return h;
        }

        /// <summary>
        /// Points the iterator at _Pnode; _Plist is ignored as in ewo.
        /// </summary>
        internal static unsafe kg* eyy(kg* h, kd* _Pnode, kf* _Plist)
        {
            *(long*)h = (long)_Pnode;
            return h;
        }

        internal static unsafe ki* eyz(ki* h, ki* t)
        {
            return t;
        }

        internal static unsafe ki* eza(ki* h)
        {
            return h;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static unsafe ki* eza(ki* h, ki* A_0)
        {
            return h;
        }

        /// <summary>
        /// Same counting rules as eya: zero gives null, too large or failed gives gxf and null.
        /// </summary>
        internal static unsafe IMapResource** ezb(ki* h, ulong _Count)
        {
            var memory = default(void*);
            if (_Count != 0UL)
            {
                if (_Count <= 2305843009213693951UL)
                {
                    memory = @new(_Count * 8UL);
                }

                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (IMapResource**)memory;
        }

        internal static unsafe ulong ezc(kj* h)
        {
            return 2305843009213693951UL;
        }

        internal static unsafe km* eyd(km* h, IMapResource** _Parg, _Container_base0* _Pvector)
        {
            *(long*)h = (long)_Parg;
            return h;
        }

        internal static unsafe jr* eyg(jr* h)
        {
            *(ulong*)h = 0UL;
            return h;
        }

        internal static unsafe IMapResource** ezd(jr* h)
        {
            return (IMapResource**)*(long*)h;
        }

        internal static unsafe jr* eze(jr* h)
        {
            *(ulong*)h = *(ulong*)h + 8UL;
            return h;
        }

        internal static unsafe void ezf(jr* h, jr* A_0)
        {
        }

        internal static unsafe kr* ezh(kr* h)
        {
            return h;
        }

        internal static unsafe void ezi(ks* h, kd* _Ptr, ulong __unnamed001)
        {
            delete(_Ptr);
        }

        internal static unsafe ulong ezk(ki* _Al)
        {
            return 2305843009213693951UL;
        }

        internal static unsafe ks* ezm(ks* h)
        {
            return h;
        }

        internal static unsafe ulong ezo(ki* h)
        {
            return 2305843009213693951UL;
        }

        /// <summary>
        /// Allocates _Count nodes of 72 bytes each. The limit 256204778801521550 is the largest
        /// count for which _Count * 72 stays below 2^64, so the multiply cannot wrap.
        /// </summary>
        internal static unsafe kd* ezp(kr* h, ulong _Count)
        {
            var memory = default(void*);
            if (_Count != 0UL)
            {
                if (_Count <= 256204778801521550UL)
                {
                    memory = @new(_Count * 72UL);
                }

                // Also reached when the count is over the limit, because memory is still null
                // then.
                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (kd*)memory;
        }

        internal static unsafe kd* ezq(ks* h, ulong _Count)
        {
            var memory = default(void*);
            if (_Count != 0UL)
            {
                if (_Count <= 256204778801521550UL)
                {
                    memory = @new(_Count * 72UL);
                }

                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (kd*)memory;
        }

        /// <summary>
        /// Returns false whatever the arguments are; fbd, the matching check, returns true whatever
        /// the arguments are.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool faa(kj* _Left, kj* _Right)
        {
            return false;
        }

        internal static unsafe void fad(IMapResource** _First, IMapResource** _Last, kj* _Al)
        {
        }

        internal static unsafe jw* fae(jw* _Val)
        {
            return _Val;
        }

        /// <summary>
        /// Hands the node value to edm as a bl with true and 0, the same call fce and fcf use on a
        /// bl.
        /// </summary>
        internal static unsafe void faf(kr* h, jw* _Ptr)
        {
            edm((bl*)_Ptr, true, 0UL);
        }

        internal static unsafe bl* fah(jw* _Val)
        {
            return (bl*)_Val;
        }

        internal static unsafe kd** fai(kd** _Val)
        {
            return _Val;
        }

        internal static unsafe void faj(kr* h, kd** _Ptr)
        {
        }

        /// <summary>
        /// Same allocation rules as eya. The second argument only picks this overload and is never
        /// read.
        /// </summary>
        internal static unsafe IMapResource** fak(ulong _Count, IMapResource** __unnamed001)
        {
            var memory = default(void*);
            if (_Count != 0UL)
            {
                if (_Count <= 2305843009213693951UL)
                {
                    memory = @new(_Count * 8UL);
                }

                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (IMapResource**)memory;
        }

        /// <summary>
        /// Stores one node pointer by copying the 8-byte value at _V0 into the slot at _Ptr. A null
        /// slot is skipped but still counts as constructed.
        /// </summary>
        internal static unsafe void fal(kr* h, kd** _Ptr, kd** _V0)
        {
            var place = _Ptr;
            var constructed = default(bool);
            try
            {
                if (_Ptr != null)
                {
                    *(ulong*)_Ptr = *(ulong*)_V0;
                }
                constructed = true;
            }
            finally
            {
                // The copy of a single word cannot normally throw, so this release runs only if
                // the try block was left early.
                if (!constructed) { delete(place, _Ptr); }
            }
        }

        /// <summary>
        /// Node allocation taking the count first. It has the same 72-byte size and limit as ezp,
        /// and its second argument only selects the overload.
        /// </summary>
        internal static unsafe kd* fam(ulong _Count, kd* __unnamed001)
        {
            var memory = default(void*);
            if (_Count != 0UL)
            {
                if (_Count <= 256204778801521550UL)
                {
                    memory = @new(_Count * 72UL);
                }

                if (memory == null)
                {
                    gxf();
                    return null;
                }
            }

            return (kd*)memory;
        }

        internal static unsafe char** fas(char** _Arg)
        {
            return _Arg;
        }

        internal static unsafe IRMFactory** fat(IRMFactory** _Arg)
        {
            return _Arg;
        }

        internal static unsafe kt* faw(kt* _Arg)
        {
            return _Arg;
        }

        internal static unsafe jp* faz(jp* _Arg)
        {
            return _Arg;
        }

        internal static unsafe bidirectional_iterator_tag* fba(bidirectional_iterator_tag* h, jp* A_0)
        {
            return h;
        }

        /// <summary>
        /// Passes a default non-scalar tag to fby, which makes the call resolve to fby's
        /// iterator-range overload.
        /// </summary>
        internal static unsafe IMapResource** fbc(jr _First, jr _Last, IMapResource** _Dest, kj* _Al)
        {
            var tag = default(_Nonscalar_ptr_iterator_tag);
            var defaultTag = default(_Nonscalar_ptr_iterator_tag);
            tag = defaultTag;
            return fby(_First, _Last, _Dest, _Al, tag);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool fbd(kj* _Left, kj* _Right)
        {
            return true;
        }

        /// <summary>
        /// Returns an empty scalar tag. Its arguments only drive overload selection.
        /// </summary>
        internal static unsafe _Scalar_ptr_iterator_tag fbe(IMapResource** A_0, IMapResource** A_1)
        {
            var tag = default(_Scalar_ptr_iterator_tag);
            return tag;
        }

        /// <summary>
        /// The scalar-tag variant does nothing, since destroying a range of raw pointers needs no
        /// work.
        /// </summary>
        internal static unsafe void fad(IMapResource** _First, IMapResource** _Last, kj* _Al, _Scalar_ptr_iterator_tag __unnamed003)
        {
        }

        internal static unsafe void fbg(ks* _Al, jw* _Ptr)
        {
            edm((bl*)_Ptr, true, 0UL);
        }

        internal static unsafe jp* fbh(jp* _Arg)
        {
            return _Arg;
        }

        internal static unsafe void fbi(ks* _Al, kd** _Ptr)
        {
        }

        internal static unsafe kd** fbj(kd** _Arg)
        {
            return _Arg;
        }

        internal static unsafe void fbk(ks* _Al, kd** _Ptr, kd** _V0)
        {
            var place = _Ptr;
            var constructed = default(bool);
            try
            {
                if (_Ptr != null)
                {
                    *(ulong*)_Ptr = *(ulong*)_V0;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed) { delete(place, _Ptr); }
            }
        }

        internal static unsafe void fbn(ka* h, kd* _Pnode)
        {
            delete(_Pnode);
        }

        /// <summary>
        /// fbo runs ezj on the iterator, while fbp and fbq run fbr. All three return the iterator
        /// they received.
        /// </summary>
        internal static unsafe jp* fbo(jp* h)
        {
            ezj((kg*)h);
            return h;
        }

        internal static unsafe jp* fbp(jp* h)
        {
            fbr((kg*)h);
            return h;
        }

        internal static unsafe jq* fbq(jq* h)
        {
            fbr((kg*)h);
            return h;
        }

        internal static unsafe IRMFactory** fbs(IRMFactory** _Arg)
        {
            return _Arg;
        }

        internal static unsafe jw* fbu(jw* _Arg)
        {
            return _Arg;
        }

        /// <summary>
        /// Returns a non-scalar tag for a jr iterator and a pointer-to-pointer destination; no
        /// argument is read.
        /// </summary>
        internal static unsafe _Nonscalar_ptr_iterator_tag fbx(jr* A_0, IMapResource*** A_1)
        {
            var tag = default(_Nonscalar_ptr_iterator_tag);
            return tag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool fbz(ki* A_0, ki* A_1)
        {
            return true;
        }

        internal static unsafe void fcb(ks* h, jw* _Ptr)
        {
            edm((bl*)_Ptr, true, 0UL);
        }

        internal static unsafe void fcc(ks* h, kd** _Ptr)
        {
        }

        internal static unsafe void fcd(ks* h, kd** _Ptr, kd** _V0)
        {
            var place = _Ptr;
            var constructed = default(bool);
            try
            {
                if (_Ptr != null)
                {
                    *(ulong*)_Ptr = *(ulong*)_V0;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed) { delete(place, _Ptr); }
            }
        }

        /// <summary>
        /// Destroys the bl at h through edm, then frees h's memory only when bit 0 of A_0 is set.
        /// Example: 1 destroys and frees, 0 only destroys.
        /// </summary>
        internal static unsafe void* fce(jw* h, uint A_0)
        {
            edm((bl*)h, true, 0UL);
            if ((A_0 & 1U) != 0U)
            {
                delete(h);
            }

            // Returns h even when bit 0 of A_0 caused its memory to be freed.
            return h;
        }

        internal static unsafe void fcf(jw* h)
        {
            edm((bl*)h, true, 0UL);
        }

        /// <summary>
        /// Node count limit for 72-byte nodes, the same value the node allocators test against.
        /// </summary>
        internal static unsafe ulong fcg(jv* h)
        {
            return 256204778801521550UL;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool fch(jr* h, jr* _Right)
        {
            // Negated address equality for pointer iterators, mirroring eyh.
            return (*(ulong*)h == *(ulong*)_Right ? true : false) == false;
        }

        internal static unsafe ulong fci(kr* h)
        {
            return 256204778801521550UL;
        }

        internal static unsafe ulong fcj(ks* _Al)
        {
            return 256204778801521550UL;
        }

        internal static unsafe ulong fck(ks* h)
        {
            return 256204778801521550UL;
        }

        /// <summary>
        /// Returns _Node unchanged; the value argument is not read.
        /// </summary>
        internal static unsafe kd* fcm(jv* h, kd* _Node, jw* __unnamed001)
        {
            return _Node;
        }

        /// <summary>
        /// Copies the pointer at _V0 into the slot only when the slot is non-null. A null slot
        /// means the copy is silently skipped.
        /// </summary>
        internal static unsafe void fcn(kj* h, IMapResource** _Ptr, IMapResource** _V0)
        {
            if (_Ptr != null)
            {
                *(ulong*)_Ptr = *(ulong*)_V0;
            }
        }

        internal static unsafe void fco(kj* h, IMapResource** _Ptr)
        {
        }

        internal static unsafe IMapResource** fcq(IMapResource** _Arg)
        {
            return _Arg;
        }

        internal static unsafe void fcr(ki* _Al, IMapResource** _Ptr, IMapResource** _V0)
        {
            if (_Ptr != null)
            {
                *(ulong*)_Ptr = *(ulong*)_V0;
            }
        }

        internal static unsafe void fcs(ki* _Al, IMapResource** _Ptr)
        {
        }

        /// <summary>
        /// Same guarded one-word copy as fcn and fcr, taking the allocator type ki.
        /// </summary>
        internal static unsafe void fct(ki* h, IMapResource** _Ptr, IMapResource** _Val)
        {
            if (_Ptr != null)
            {
                *(ulong*)_Ptr = *(ulong*)_Val;
            }
        }

        internal static unsafe void fcv(ki* h, IMapResource** _Ptr)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool fcy([MarshalAs(UnmanagedType.U2)] char c1, [MarshalAs(UnmanagedType.U2)] char c2)
        {
            // Orders two characters without regard to case by comparing their toupper forms.
            // Example: 'a' versus 'B' compares 'A' with 'B' and returns true.
            return toupper(c1) < toupper(c2) ? true : false;
        }

        /// <summary>
        /// Stores the HRESULT in the exception's first 32-bit field and returns the exception.
        /// </summary>
        internal static unsafe CAtlException* fda(CAtlException* h, int hr)
        {
            *(int*)h = hr;
            return h;
        }

        /// <summary>
        /// Turns the calling thread's last Win32 error into an HRESULT and passes it to fdb.
        /// </summary>
        internal static void fdc()
        {
            var dwErrorCode = GetLastError();
            var hr = default(uint);
            // Positive codes are mapped the HRESULT_FROM_WIN32 way: keep the low 16 bits and set
            // the failure bit and the Win32 facility. Example: 5 becomes 0x80070005.
            if (0 < (int)dwErrorCode)
            {
                hr = dwErrorCode & 65535U | 2147942400U;
            }
            else
            {
                // Zero, and values that are negative as int, are passed through unchanged.
                hr = dwErrorCode;
            }

            fdb((int)hr);
        }

        /// <summary>
        /// Returns a fresh copy of the wrapped BSTR built from its byte length, so embedded data of
        /// any kind is copied as it is. An empty wrapper returns null.
        /// </summary>
        internal static unsafe char* fdh(CComBSTR* h)
        {
            var str = *(ulong*)h;
            if ((str == 0UL ? true : false) != false)
            {
                return null;
            }

            if (str != 0UL)
            {
                // Using the byte length rather than a character count keeps odd byte lengths exact
                // in the copy.
                return SysAllocStringByteLen((sbyte*)*(ulong*)h, SysStringByteLen((char*)str));
            }

            return SysAllocStringByteLen(null, 0U);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool fdi(CComBSTR* h)
        {
            // True when the wrapper holds no string pointer.
            return (*(ulong*)h == 0UL ? true : false) != false;
        }

        internal static unsafe int feq(CComVariant* h, tagVARIANT* pSrc)
        {
            // Returns the VariantCopy HRESULT directly; the source VARIANT is not changed.
            return VariantCopy((tagVARIANT*)h, pSrc);
        }

        /// <summary>
        /// Move-assigns a handle. The source is cleared before the destination is written, so
        /// exactly one wrapper owns the value afterwards. The destination's previous value is
        /// closed first unless the two wrappers are the same.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal static unsafe CHandle* fes(CHandle* t, CHandle* h)
        {
            if (t != h && *(ulong*)t != 0UL)
            {
                fesCloseHandle((void*)*(ulong*)t);
            }
            // Reading the source before clearing it keeps self-assignment intact: with t equal to
            // h, the value is read, zeroed, then written back.
            var handle = *(ulong*)h;
            *(ulong*)h = 0UL;
            *(ulong*)t = handle;
            return t;
        }

        /// <summary>
        /// Imported CloseHandle; fes calls it to release the destination's previous handle.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private static extern unsafe int fesCloseHandle(void* hObject);

        /// <summary>
        /// Attaches a raw handle by overwriting the stored word without closing any handle already
        /// held.
        /// </summary>
        internal static unsafe void fet(CHandle* t, void* h)
        {
            *(ulong*)t = (ulong)h;
        }

        /// <summary>
        /// Detaches the handle: returns it and zeroes the wrapper, so the caller becomes
        /// responsible for closing it.
        /// </summary>
        internal static unsafe void* feu(CHandle* h)
        {
            var handle = *(ulong*)h;
            *(ulong*)h = 0UL;
            return (void*)handle;
        }
}
