/*
 * Binds iphlpapi calls that read the IPv4 forwarding table or add and delete single route rows.
 */
using System.Runtime.InteropServices;

static internal class IpForwardNative
{
	[DllImport("iphlpapi", EntryPoint = "GetIpForwardTable", CharSet = CharSet.Auto)]
	public static extern int GetIpForwardTable(nint table, ref int size, bool order);
	[DllImport("iphlpapi", EntryPoint = "CreateIpForwardEntry", CharSet = CharSet.Auto)]
	public static extern int CreateIpForwardEntry(nint route);
	[DllImport("iphlpapi", EntryPoint = "DeleteIpForwardEntry", CharSet = CharSet.Auto)]
	public static extern int DeleteIpForwardEntry(nint route);

}
