/*
 * Compares data store connections by instance rather than by content, treats two nulls as equal,
 * and hashes by Identifier, with null hashing to 0.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsDataStoreConnectionComparer : IEqualityComparer<GwsDataStoreConnection>
{
  [return: MarshalAs(UnmanagedType.U1)]
  public virtual bool Equals(GwsDataStoreConnection first, GwsDataStoreConnection second)
  {
    if (null == (object) first)
      return null == (object) second;
    // The casts to object force a reference comparison.
    return null != (object) second && (object) first == (object) second;
  }

  public virtual int GetHashCode(GwsDataStoreConnection @object)
  {
    return null == (object) @object ? 0 : ((object) @object.Identifier).GetHashCode();
  }
}
