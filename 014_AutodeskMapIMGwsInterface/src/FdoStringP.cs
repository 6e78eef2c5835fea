/*
 * Declares opaque value types that match native layouts: FdoStringP takes 24 bytes, its nested
 * Descriptor 16 and Tab 20, each holding only a private placeholder field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct FdoStringP
{
    private long _data;

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct Descriptor
    {   // Size: 16
        private long _data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct Tab
    {   // Size: 20
        private int _data;
    }
}
