/*
 * Manages module loading and an initialization lock that counts its users. RunModuleInitialization
 * counts the load, runs the initializers and turns any failure into a load exception that carries
 * the stored message. BeginInitScope and EndInitScope share InitRefCount and the object reached
 * through StoredHandle. The first scope creates that object and the last one frees it, and the
 * Enter/Exit lock methods synchronize on it in between. The _initatexit methods build fixed-size
 * unmanaged exit lists once a scope is open.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Runtime;

internal partial class Module1
{
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static unsafe void RunModuleInitialization(CrtImplementationDetails.LanguageSupport* c)
    {
        // Records whether ModuleLoadCount was incremented, so the catch blocks call
        // OnUnloadFailure only for a load that was counted.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetLoadErrorMessage((GcHandleRef*)c, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in the finally block of a constrained region, so it cannot be
            // interrupted partway and the count and the flag change together.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ModuleLoadCount);
                flag = true;
            }
            RunInitializers(c);
        }
        catch (Exception ex)
        {
            if (flag)
            {
                OnUnloadFailure(c, ex);
            }
            ThrowLoadExceptionWithInner(GetLoadErrorMessage((GcHandleRef*)c), ex);
        }
        catch
        {
            // This catch receives thrown objects that are not Exception, so no inner exception is
            // passed on.
            if (flag)
            {
                OnUnloadFailure(c, null);
            }
            ThrowLoadExceptionWithInner(GetLoadErrorMessage((GcHandleRef*)c), null);
        }
    }
    /// <summary>
    /// Widens the int count to ulong and forwards to the overload that takes a ulong count.
    /// </summary>
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCriticalAttribute]
    internal unsafe static void __ehvec_dtor(void* ptr, ulong size, int count, delegate* <void*, void> destructor)
    {
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe System.ValueType GetStoredHandleValue()
    {
        // With no stored handle, returns null instead of a boxed GCHandle.
        if (StoredHandle != null)
        {
            System.IntPtr h = new System.IntPtr(StoredHandle);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(h);
        }
        return null;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void ResetStoredHandle(object value)
    {
        StoredHandle = null;
        AllocStoredHandle(value);
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool IsLockInitialized()
    {
        return (GetStoredHandleTarget() != null);
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void BeginInitScope()
    {
        // Creates the lock object on first use and restarts the count, so the first call leaves
        // InitRefCount at 1.
        if (!IsLockInitialized())
        {
            ResetStoredHandle(new object());
            InitRefCount = 0;
        }
        InitRefCount++;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void EndInitScope()
    {
        // Example: two BeginInitScope calls leave the count at 2; the first EndInitScope lowers it
        // to 1 and the second to 0.
        InitRefCount--;
        // Only the call that brings the count back to zero runs FreeStoredHandle.
        if (InitRefCount == 0)
        {
            FreeStoredHandle();
        }
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void EnterInitLock()
    {
        // A scope must be open first; if the lock object is null, Monitor.Enter throws
        // ArgumentNullException.
        System.Threading.Monitor.Enter(GetStoredHandleTarget());
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void ExitInitLock()
    {
        // Must follow EnterInitLock on the same thread, or Monitor.Exit throws
        // SynchronizationLockException.
        System.Threading.Monitor.Exit(GetStoredHandleTarget());
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool TryEnterInitLock()
    {
        bool result = false;
        // Returns false without locking when no lock object exists.
        if (IsLockInitialized())
        {
            EnterInitLock();
            result = true;
        }
        return result;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool TryExitInitLock()
    {
        bool result = false;
        if (IsLockInitialized())
        {
            ExitInitLock();
            result = true;
        }
        return result;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool BeginAndCheckInit()
    {
        BeginInitScope();
        // Reports whether a lock object exists after the scope is opened; the scope stays open
        // either way until ReleaseInitScope ends it.
        return IsLockInitialized();
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void ReleaseInitScope()
    {
        EndInitScope();
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (BeginAndCheckInit() == flag)
        {
            // 256 bytes split into 32 entries gives 8 bytes per entry, matching
            // __exit_list_size_m. Begin equals end, so the list starts empty, and 1 is returned
            // only on this path.
            System.IntPtr global = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate* <void>*)EncodePointer(global.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32uL;
            result = 1;
        }
        return result;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        if (BeginAndCheckInit() == flag)
        {
            System.IntPtr global = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate* <void>*)EncodePointer(global.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        // Unlike _initatexit_m, this returns 1 even when no list was set up.
        return 1;
    }
    [DebuggerStepThroughAttribute]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }
    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe delegate* <void*> ResolveFunctionPointer(delegate* <void*> methodToken)
    {
        System.IntPtr intPtr;
        System.RuntimeMethodHandle runtimeMethodHandle;
        System.ModuleHandle moduleHandle = GetThisModuleHandle();
        // The pointer value is read as a metadata token of this module, and the native entry point
        // of the method it resolves to is returned.
        runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(System.IntPtr)methodToken);
        intPtr = runtimeMethodHandle.GetFunctionPointer();
        return (delegate* <void*>)intPtr.ToPointer();
    }
}
