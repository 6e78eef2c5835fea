using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Lets only one feature selection run per drawing at a time.
  /// </summary>
  internal class GwsSelectionLock : IDisposable
  {
    private static readonly HashSet<Document> lockedDocuments = new HashSet<Document>();
    private readonly Document document;
    private bool locked;

    public GwsSelectionLock(Document document)
    {
      this.document = document;
    }

    /// <summary>Takes the drawing's lock; false when another selection holds it.</summary>
    public bool Lock()
    {
      lock (lockedDocuments)
      {
        locked = lockedDocuments.Add(document);
        return locked;
      }
    }

    /// <summary>Gives the lock back if this instance took it.</summary>
    public void Release()
    {
      lock (lockedDocuments)
      {
        if (locked)
        {
          lockedDocuments.Remove(document);
          locked = false;
        }
      }
    }

    public void Dispose()
    {
      Release();
    }
  }
}
