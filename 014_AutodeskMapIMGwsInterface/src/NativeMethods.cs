using System;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Host functions the interface calls with native arguments.
  /// </summary>
  internal static unsafe class NativeMethods
  {
    internal const int RTNORM = 5100;
    private const int RTERROR = -5001;

    /// <summary>
    /// Checks a symbol (block, layer) name by the host's rules; RTNORM when valid, RTERROR otherwise.
    /// </summary>
    internal static int acdbSNValid(char* symbolName, int pipeAllowed)
    {
      try
      {
        Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices.ValidateSymbolName(new string(symbolName), pipeAllowed != 0);
        return RTNORM;
      }
      catch (Autodesk.AutoCAD.Runtime.Exception)
      {
        return RTERROR;
      }
    }
  }
}
