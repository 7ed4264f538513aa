/*
 * Adds and deletes IPv4 routes through native IP forwarding entries. RouteEntry lists are parsed
 * into RouteRequest objects. Each request is packed into a RouteRow, copied into unmanaged memory
 * and passed to IpForwardNative, and the memory is then freed; a native error code is thrown as
 * an exception. A static DeleteList is consulted:
 * AddRoutes records each route it adds there, entries it holds are skipped when adding and are
 * taken out of it when removing.
 */
using System.Runtime.InteropServices;
using System;
using System.Net;
using System.Collections.Generic;

internal static class RouteManager
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order. The struct is therefore copied field
    /// by field into unmanaged memory as fourteen 32-bit values, 56 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    internal struct RouteRow
    {
        internal uint destination;
        internal uint mask;
        internal uint policy;
        internal uint nextHop;
        internal uint interfaceIndex;
        internal uint routeType;
        internal uint protocol;
        internal uint age;
        internal uint nextHopAS;
        internal uint metric1;
        internal uint metric2;
        internal uint metric3;
        internal uint metric4;
        internal uint metric5;
    }


    /// <summary>
    /// Declares an entry count followed by an inline array that marshals exactly one row, because
    /// SizeConst is 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    internal struct RouteTable
    {
        public uint entryCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public RouteRow[] entries;
    }

    /// <summary>
    /// Mutable holder for parsed route values. AddRoutes and RemoveRoutes fill only the
    /// destination, mask, interface index and gateway.
    /// </summary>
    public sealed class RouteRequest
    {
        private IPAddress destination;
        private IPAddress gateway;
        private IPAddress mask;
        private int metric;
        private int interfaceIndex;
        private int protocol;
        private int routeType;
        private int age;

        public IPAddress GetDestination()
        {
            return destination;
        }

        public void SetDestination(IPAddress value)
        {
            destination = value;
        }

        public IPAddress GetGateway()
        {
            return gateway;
        }

        public void SetGateway(IPAddress value)
        {
            gateway = value;
        }

        public IPAddress GetMask()
        {
            return mask;
        }

        public void SetMask(IPAddress value)
        {
            mask = value;
        }

        public int GetMetric()
        {
            return metric;
        }

        public void SetMetric(int value)
        {
            metric = value;
        }

        public int GetInterfaceIndex()
        {
            return interfaceIndex;
        }

        public void SetInterfaceIndex(int value)
        {
            interfaceIndex = value;
        }

        public int GetProtocol()
        {
            return protocol;
        }

        public void SetProtocol(int value)
        {
            protocol = value;
        }

        public int GetRouteType()
        {
            return routeType;
        }

        public void SetRouteType(int value)
        {
            routeType = value;
        }

        public int GetAge()
        {
            return age;
        }

        public void SetAge(int value)
        {
            age = value;
        }
    }

    /// <summary>
    /// Shared by every call in the process. Entries are matched against it by RouteEntry value
    /// equality.
    /// </summary>
    static readonly List<RouteEntry> DeleteList = new List<RouteEntry>();

    public static void AddRoute(RouteRequest route)
    {
        RouteRow row = new RouteRow
        {
            destination = BitConverter.ToUInt32(route.GetDestination().GetAddressBytes(), 0),
            mask = BitConverter.ToUInt32(route.GetGateway().GetAddressBytes(), 0),
            nextHop = BitConverter.ToUInt32(route.GetMask().GetAddressBytes(), 0),
            metric1 = 99,
            routeType = 3,
            protocol = 3, // MIB_IPPROTO_NETMGMT - 3
            age = 0,
            interfaceIndex = Convert.ToUInt32(route.GetInterfaceIndex()),
        };

        // Memory from AllocHGlobal is not managed by the garbage collector, so the finally block
        // frees it even when StructureToPtr or the native call throws. StructureToPtr is passed
        // false because the fresh block holds no earlier structure to release.
        IntPtr ptrRow = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RouteRow)));
        try
        {
            Marshal.StructureToPtr(row, ptrRow, false);
            var result = IpForwardNative.CreateIpForwardEntry(ptrRow);
            if (result != 0)
                throw new Exception("CreateIpForwardEntry failed with error " + result);
        }
        finally
        {
            Marshal.FreeHGlobal(ptrRow);
        }
    }

    /// <summary>
    /// Builds the same row that AddRoute builds from the same request. Any change to one conversion
    /// must be made in the other as well, or the two will no longer describe the same route.
    /// </summary>
    public static void DeleteRoute(RouteRequest route)
    {
        RouteRow row = new RouteRow
        {
            destination = BitConverter.ToUInt32(route.GetDestination().GetAddressBytes(), 0),
            mask = BitConverter.ToUInt32(route.GetGateway().GetAddressBytes(), 0),
            nextHop = BitConverter.ToUInt32(route.GetMask().GetAddressBytes(), 0),
            metric1 = 99,
            routeType = 3,
            protocol = 3, // MIB_IPPROTO_NETMGMT - 3
            age = 0,
            interfaceIndex = Convert.ToUInt32(route.GetInterfaceIndex()),
        };

        IntPtr ptrRow = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RouteRow)));
        try
        {
            Marshal.StructureToPtr(row, ptrRow, false);
            var result = IpForwardNative.DeleteIpForwardEntry(ptrRow);
            if (result != 0)
                throw new Exception("DeleteIpForwardEntry failed with error " + result);
        }
        finally
        {
            Marshal.FreeHGlobal(ptrRow);
        }
    }

    /// <summary>
    /// IPAddress.Parse throws on malformed text, and AddRoute on a failed native call; either stops
    /// the loop. Routes earlier in the list stay added.
    /// </summary>
    public static void AddRoutes(List<RouteEntry> Routes)
    {
        foreach (RouteEntry route in Routes)
        {
            // An entry with the same destination, next hop, mask and interface index as one in
            // DeleteList is skipped.
            if (!DeleteList.Contains(route))
            {
                RouteRequest request = new RouteRequest();
                request.SetDestination(IPAddress.Parse(route.GetDestination()));
                request.SetMask(IPAddress.Parse(route.GetMask()));
                request.SetInterfaceIndex(route.GetInterfaceIndex());
                request.SetGateway(IPAddress.Parse(route.GetNextHop()));
                AddRoute(request);
                DeleteList.Add(route);
            }
        }
    }

    public static void RemoveRoutes(List<RouteEntry> Routes)
    {
        foreach (RouteEntry route in Routes)
        {
            // Remove drops only the first equal entry and returns false without error when there
            // is none. The native delete runs in either case, and its failure stops the loop.
            DeleteList.Remove(route);
            RouteRequest request = new RouteRequest();
            request.SetDestination(IPAddress.Parse(route.GetDestination()));
            request.SetMask(IPAddress.Parse(route.GetMask()));
            request.SetInterfaceIndex(route.GetInterfaceIndex());
            request.SetGateway(IPAddress.Parse(route.GetNextHop()));
            DeleteRoute(request);
        }
    }
}
