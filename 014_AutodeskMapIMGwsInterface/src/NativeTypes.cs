// The interface's native types that are only handled by pointer: opaque here.

/// <summary>Native listener of the drawing's feature source changes.</summary>
internal struct GwsListener
{
}

/// <summary>Native reactor on the drawing's coordinate system changes.</summary>
internal struct DestinationCsChangereactor
{
}

/// <summary>Native byte buffer of a geometry read from a feature source.</summary>
internal struct NativeByteArray
{
}

/// <summary>Native listener of the resource manager's layer file events.</summary>
internal struct AcMapRMEventListener
{
}
