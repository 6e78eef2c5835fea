/*
 * Reads each field of a native coordinate system record through a pointer, so callers never copy
 * the struct into managed code. Text fields come back as pointers into the record's own buffers,
 * not as copies. They stay readable only while the record's memory lives, and clearing the record
 * empties them as well.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native accessors of the coordinate system record that AutoGenUtil reads.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Returns the address of the 64-byte buffer inside the record, so ClearCSUtil or delete on the
    /// record changes or invalidates what the caller holds; the same holds for the other text
    /// accessors.
    /// </summary>
    internal static unsafe sbyte* GetName(CSUtil* cs) { return cs->Name; }

    internal static unsafe int GetUnitCode(CSUtil* cs) { return cs->UnitCode; }

    internal static unsafe sbyte* GetUnit(CSUtil* cs) { return cs->Unit; }

    internal static unsafe sbyte* GetDatum(CSUtil* cs) { return cs->Datum; }

    internal static unsafe sbyte* GetEllipsoid(CSUtil* cs) { return cs->Ellipsoid; }

    /// <summary>
    /// Doubles come back exactly as stored; rounding to CommonUtility.PRECISION digits is not done
    /// here.
    /// </summary>
    internal static unsafe double GetSemiMajorAxis(CSUtil* cs) { return cs->SemiMajorAxis; }

    internal static unsafe double GetFlattening(CSUtil* cs) { return cs->Flattening; }

    /// <summary>
    /// Like UnitCode, an int copied out of the record; this code gives it no meaning.
    /// </summary>
    internal static unsafe int GetProjectionCode(CSUtil* cs) { return cs->ProjectionCode; }

    internal static unsafe sbyte* GetProjectionCategory(CSUtil* cs) { return cs->ProjectionCategory; }

    internal static unsafe double GetOriginLongitude(CSUtil* cs) { return cs->OriginLongitude; }

    internal static unsafe double GetOriginLatitude(CSUtil* cs) { return cs->OriginLatitude; }

    internal static unsafe double GetFalseEasting(CSUtil* cs) { return cs->FalseEasting; }

    internal static unsafe double GetFalseNorthing(CSUtil* cs) { return cs->FalseNorthing; }

    internal static unsafe double GetScaleFactor(CSUtil* cs) { return cs->ScaleFactor; }

    /// <summary>Projection parameter number <paramref name="index"/>, counted from 1.</summary>
    internal static unsafe double GetParameter(CSUtil* cs, int index) { return cs->Parameters[index - 1]; }

    internal static unsafe double GetLatitudeResolution(CSUtil* cs) { return cs->LatitudeResolution; }

    internal static unsafe double GetLongitudeResolution(CSUtil* cs) { return cs->LongitudeResolution; }

    /// <summary>Clears the record before its memory is freed.</summary>
    internal static unsafe void ClearCSUtil(CSUtil* cs) { *cs = default(CSUtil); }

    /// <summary>Frees native memory taken with Marshal.AllocHGlobal.</summary>
    internal static unsafe void delete(void* memory) { Marshal.FreeHGlobal((IntPtr)memory); }
}
