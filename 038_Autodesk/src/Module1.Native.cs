using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

/// <summary>
/// The module's native runtime half: memory, handles, module start-up records, and the calls into the map and
/// the CAD host that the native code made. Memory comes from the process heap; handles are GC handles.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>Set with DemandLoadedModuleName when the module was demand-loaded and is to be unloaded with the application.</summary>
    internal static bool DemandLoaded;
    internal static char* DemandLoadedModuleName;

    internal static int InitRefCount;
    internal static void* StoredHandle;
    internal static int ModuleLoadCount;
    internal static delegate*<void>* __onexitbegin_m;
    internal static delegate*<void>* __onexitend_m;
    internal static ulong __exit_list_size_m;
    internal static delegate*<void>* __onexitbegin_app_domain;
    internal static delegate*<void>* __onexitend_app_domain;
    internal static ulong __exit_list_size_app_domain;

    private static readonly Dictionary<IntPtr, string> loadErrorMessages = new Dictionary<IntPtr, string>();

    internal static void* @new(ulong size) => Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1UL)).ToPointer();

    /// <summary>Large blocks come from the same heap.</summary>
    internal static void* AllocateLarge(ulong size) => @new(size);

    internal static void NativeFree(void* block)
    {
        if (block != null) Marshal.FreeHGlobal((IntPtr)block);
    }

    /// <summary>Frees an FDO array block when its last reference goes.</summary>
    internal static void FreeFdoArray(FdoArrayHelper.GenericArray* array, int count) => NativeFree(array);

    /// <summary>Releases the buffer of a native string.</summary>
    internal static void FreeAcString(AcString* str) => NativeFree(*(void**)str);

    internal static void FreeGisString(GisStringP* target) => NativeFree(*(void**)target);

    /// <summary>Copies the string pointer and length slots of a native string.</summary>
    internal static void CopyGisString(GisStringP* target, GisStringP* source) => *target = *source;

    /// <summary>The character buffer of a native hash key.</summary>
    internal static char* GetHashKeyChars(NativeLayout.abv* key) => *(char**)key;

    internal static void FreeProjectReactor(AcMapDMProjectReactor* reactor) => NativeFree(reactor);

    internal static void FreeMapReactor(AcMapDMMapReactor* reactor) => NativeFree(reactor);

    private static char* programPath;

    /// <summary>The host program's file as a native string.</summary>
    internal static char* GetAcadProgramPath()
    {
        if (programPath == null) programPath = (char*)Marshal.StringToHGlobalUni(System.Reflection.Assembly.GetEntryAssembly()?.Location ?? AppDomain.CurrentDomain.BaseDirectory);
        return programPath;
    }

    private static char* helpPath;

    /// <summary>The host's help file, beside the host program.</summary>
    internal static char* GetAcadHelpFilePath()
    {
        if (helpPath == null) helpPath = (char*)Marshal.StringToHGlobalUni(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "acad.chm"));
        return helpPath;
    }

    /// <summary>The console host keeps several drawings open at once.</summary>
    internal static bool InSDIMode() => false;

    /// <summary>Pushes the message onto the map's error stack.</summary>
    internal static void PushMessage(string message, AcMap.EErrType type) => AcMapErrorStack.Push(message, type);

    internal static void SetLoadErrorMessage(GcHandleRef* context, string message) => loadErrorMessages[(IntPtr)context] = message;

    internal static string GetLoadErrorMessage(GcHandleRef* context) => loadErrorMessages.TryGetValue((IntPtr)context, out string message) ? message : string.Empty;

    /// <summary>Runs the module's initializers; this module has none.</summary>
    internal static void RunInitializers(CrtImplementationDetails.LanguageSupport* context)
    {
    }

    internal static void OnUnloadFailure(CrtImplementationDetails.LanguageSupport* context, Exception ex) => Interlocked.Decrement(ref ModuleLoadCount);

    internal static void ThrowLoadExceptionWithInner(string message, Exception inner) => throw new TypeLoadException(message, inner);

    internal static void AllocStoredHandle(object value) => StoredHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();

    internal static object GetStoredHandleTarget() => StoredHandle == null ? null : GCHandle.FromIntPtr((IntPtr)StoredHandle).Target;

    internal static void FreeStoredHandle()
    {
        if (StoredHandle == null) return;
        GCHandle.FromIntPtr((IntPtr)StoredHandle).Free();
        StoredHandle = null;
    }

    /// <summary>The process does not encode pointers here: the pointer itself.</summary>
    internal static void* EncodePointer(void* pointer) => pointer;

    /// <summary>Runs the destructor on each of count elements, last first.</summary>
    internal static void __ehvec_dtor(void* ptr, ulong size, ulong count, delegate*<void*, void> destructor)
    {
        for (ulong i = count; i > 0; i--) destructor((byte*)ptr + (i - 1) * size);
    }
}
