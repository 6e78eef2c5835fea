// Stand-in for the native window handle type: opaque, only handled by pointer.
public struct HWND__
{
}
