/// <summary>
/// Lets callers test a route table's availability, read it untyped, and reset it.
/// </summary>
internal interface IRouteTable
{
	bool CheckAvailable();
	object GetValue();
	void Reset();
}
