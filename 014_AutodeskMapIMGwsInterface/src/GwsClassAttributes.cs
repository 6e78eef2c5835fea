/*
 * Holds an angle unit, an elevation flag and a collection of column names, but exposes only the
 * elevation flag, read-only.
 */
using Autodesk.Map.IM.Data;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsClassAttributes
{
  private string _angleUnit;
  private bool _hasElevation;
  private StringCollection knownColumnNames;

  public bool HasElevation
  {
    [return: MarshalAs(UnmanagedType.U1)] get => this._hasElevation;
  }
}
