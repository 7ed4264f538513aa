/*
 * Adds and removes 32-bit (IPv4) addresses on a named adapter through iphlpapi AddIPAddress and
 * DeleteIPAddress. AddAddress resolves the adapter to an interface index, packs the dotted address
 * and mask into uints and, when the call succeeds, records the returned context handle in a
 * static list; a failed call throws with its error code. RemoveAddresses
 * passes every recorded handle to DeleteIPAddress and empties the list. The list is shared by the
 * whole process, so a removal undoes every address added since the last removal, whichever adapter
 * it was added to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

internal static class IpAddressManager
{
    [DllImport("iphlpapi.dll", SetLastError = true)]
    public static extern int AddIPAddress(uint Address, uint IpMask, int IfIndex, out IntPtr NTEContext, out IntPtr NTEInstance);
    [DllImport("iphlpapi.dll", SetLastError = true)]
    public static extern int DeleteIPAddress(IntPtr NTEContext);

    /// <summary>
    /// Holds the NTEContext handles returned by AddIPAddress. Only these handles reach
    /// DeleteIPAddress, so an address added outside this class is never removed here.
    /// </summary>
    static readonly List<IntPtr> AddressList = new List<IntPtr>();
    public static void RemoveAddresses(string adapterName)
    {
        var ifIndex = GetInterfaceIndex(adapterName);

        // If the adapter resolves to index 1, the method throws before any handle is deleted, and
        // the list keeps its contents.
        if (ifIndex == 1)
        {
            throw new Exception("Cannot add IPv6 context with ifIndex=1");
        }

        foreach (var context in AddressList)
        {
            DeleteIPAddress(context);
        }
        AddressList.Clear();
    } // /RemoveAddresses

    public static void AddAddress(string address, string subnetMask, string adapterName)
    {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'IpAddressManager.GetInterfaceIndex(string)' is unsupported on: 'android', 'tvos'
        var ifIndex = GetInterfaceIndex(adapterName);
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'IpAddressManager.GetInterfaceIndex(string)' is unsupported on: 'android', 'tvos'

        if (ifIndex == 1)
        {
            throw new Exception("Can't add context with ifIndex=1");
        }

        // IPAddress.Parse throws a FormatException on malformed text. In that case nothing is
        // added and nothing is recorded.
        var ipAddress = IPAddress.Parse(address);
        var maskAddress = IPAddress.Parse(subnetMask);

        var result = AddIPAddress(
            BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0),
            BitConverter.ToUInt32(maskAddress.GetAddressBytes(), 0),
            ifIndex,
            out IntPtr NTEContext,
            out _);
        if (result != 0)
        {
            throw new Exception("AddIPAddress failed with error " + result);
        }

        // Recording the context is what lets RemoveAddresses undo this add later.
        AddressList.Add(NTEContext);
    } // /AddAddress

#pragma warning disable CA1416 // This call site is reachable on all platforms. 'NetworkInterface.GetAllNetworkInterfaces()' is unsupported on: 'android', 'tvos'
    /// <summary>
    /// Matches the adapter by name, ignoring case, among interfaces that report IPv4 support. First
    /// throws an InvalidOperationException when no adapter matches, so an unknown name surfaces as
    /// an exception in AddAddress or RemoveAddresses. Every call also writes the host name and
    /// domain name to the console.
    /// </summary>
    public static int GetInterfaceIndex(string adapterName)
    {
        var nics = NetworkInterface.GetAllNetworkInterfaces();

        var ipProperties = IPGlobalProperties.GetIPGlobalProperties();
        Console.WriteLine("Hostname: {0}\nDomain: {1}", ipProperties.HostName, ipProperties.DomainName);

        return nics.Where(n => n.Supports(NetworkInterfaceComponent.IPv4) && n.Name.Equals(adapterName, StringComparison.OrdinalIgnoreCase) && n.GetIPProperties().GetIPv4Properties() != null).Select(n => n.GetIPProperties().GetIPv4Properties().Index).First();

    } // /GetInterfaceIndex
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'NetworkInterface.GetAllNetworkInterfaces()' is unsupported on: 'android', 'tvos'
}
