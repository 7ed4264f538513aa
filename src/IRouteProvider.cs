/// <summary>
/// Hands out an IRouteTable, so callers obtain the table without knowing its concrete type.
/// </summary>
internal interface IRouteProvider
{
	IRouteTable GetRouteTable();
}
