namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// How a mapped property gets its value: copied as it is, looked up in a domain (value) table, or computed by an
	/// expression; Undefined while the mapping is incomplete.
	/// </summary>
	public enum AssignmentMethods
	{
		Undefined,
		DirectAssignment,
		DomainTable,
		Expression
	}
}
