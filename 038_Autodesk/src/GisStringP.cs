/*
 * Gives a 12-byte sequential native struct copy and destroy operations that pass the raw pointers
 * to Module1.CopyGisString and Module1.FreeGisString.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct GisStringP
{
    public static void CopyConstruct(GisStringP* target, GisStringP* source)
    {
        Module1.CopyGisString(target, source);
    }

    public static void Destruct(GisStringP* target)
    {
        Module1.FreeGisString(target);
    }
}
