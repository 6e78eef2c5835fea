using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native accessors of the coordinate system record that AutoGenUtil reads.
/// </summary>
internal partial class Module1
{
    internal static unsafe sbyte* chc(CSUtil* cs) { return cs->Name; }

    internal static unsafe int che(CSUtil* cs) { return cs->UnitCode; }

    internal static unsafe sbyte* chf(CSUtil* cs) { return cs->Unit; }

    internal static unsafe sbyte* chh(CSUtil* cs) { return cs->Datum; }

    internal static unsafe sbyte* chj(CSUtil* cs) { return cs->Ellipsoid; }

    internal static unsafe double chk(CSUtil* cs) { return cs->SemiMajorAxis; }

    internal static unsafe double chl(CSUtil* cs) { return cs->Flattening; }

    internal static unsafe int chm(CSUtil* cs) { return cs->ProjectionCode; }

    internal static unsafe sbyte* chn(CSUtil* cs) { return cs->ProjectionCategory; }

    internal static unsafe double cho(CSUtil* cs) { return cs->OriginLongitude; }

    internal static unsafe double chp(CSUtil* cs) { return cs->OriginLatitude; }

    internal static unsafe double chq(CSUtil* cs) { return cs->FalseEasting; }

    internal static unsafe double chr(CSUtil* cs) { return cs->FalseNorthing; }

    internal static unsafe double chs(CSUtil* cs) { return cs->ScaleFactor; }

    /// <summary>Projection parameter number <paramref name="index"/>, counted from 1.</summary>
    internal static unsafe double cht(CSUtil* cs, int index) { return cs->Parameters[index - 1]; }

    internal static unsafe double chu(CSUtil* cs) { return cs->LatitudeResolution; }

    internal static unsafe double chv(CSUtil* cs) { return cs->LongitudeResolution; }

    /// <summary>Clears the record before its memory is freed.</summary>
    internal static unsafe void cgz(CSUtil* cs) { *cs = default(CSUtil); }

    /// <summary>Frees native memory taken with Marshal.AllocHGlobal.</summary>
    internal static unsafe void delete(void* memory) { Marshal.FreeHGlobal((IntPtr)memory); }
}
