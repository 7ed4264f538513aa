/// <summary>
/// Adds Refresh and a T0-typed GetValue that hides the untyped object version.
/// </summary>
internal interface ITypedRouteTable <T0> : IRouteTable, IRouteRefresh
{
	new T0 GetValue();
}
