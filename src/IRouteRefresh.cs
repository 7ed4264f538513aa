/// <summary>
/// Declares a single Refresh operation, which the typed route table inherits.
/// </summary>
internal interface IRouteRefresh
{
	void Refresh();
}
