using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The native helpers of the interface. A native pointer here is the handle of the managed object
  /// it stands for (the host's database, the map platform's feature sources, the interface's own
  /// listeners): it is only passed on and turned back, never read through.
  /// </summary>
  internal static unsafe class Module1
  {
    private static readonly ConditionalWeakTable<object, object> handles = new ConditionalWeakTable<object, object>();
    private static readonly Dictionary<Acad.ErrorStatus, IntPtr> errorTexts = new Dictionary<Acad.ErrorStatus, IntPtr>();

    /// <summary>The pointer standing for the object; one weak handle per object, so it is not kept alive.</summary>
    internal static void* Native(object managed)
    {
      object handle = handles.GetValue(managed, target => GCHandle.ToIntPtr(GCHandle.Alloc(target, GCHandleType.Weak)));
      return ((IntPtr)handle).ToPointer();
    }

    /// <summary>The object a pointer stands for; null for a null pointer or a collected object.</summary>
    internal static T Managed<T>(void* native) where T : class
    {
      return native == null ? null : GCHandle.FromIntPtr(new IntPtr(native)).Target as T;
    }

    internal static AcMapFeatureSourceManager* GetFeatureSourceManager(AcDbDatabase* database)
    {
      Autodesk.AutoCAD.DatabaseServices.Database managedDatabase = Managed<Autodesk.AutoCAD.DatabaseServices.Database>(database);
      return managedDatabase == null ? null : (AcMapFeatureSourceManager*)Native(AcMapFeatureSourceManager.GetInstance(managedDatabase));
    }

    /// <summary>Gives the keyboard focus to the window, when it is one of this process's windows.</summary>
    internal static void SetFocus(HWND__* window)
    {
      System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(new IntPtr(window));
      if (control != null)
      {
        control.Focus();
      }
    }

    /// <summary>The status's text, held for the life of the process.</summary>
    internal static char* acadErrorStatusText(Acad.ErrorStatus errorStatus)
    {
      lock (errorTexts)
      {
        IntPtr text;
        if (!errorTexts.TryGetValue(errorStatus, out text))
        {
          text = Marshal.StringToHGlobalUni(errorStatus.ToString());
          errorTexts.Add(errorStatus, text);
        }
        return (char*)text.ToPointer();
      }
    }
  }
}
