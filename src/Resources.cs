/*
 * The commands the shell handlers run and the texts they log. Each netsh argument string is
 * completed by the handler with the adapter name and, for a static address, the address and mask.
 */

/// <summary>
/// Command names, netsh arguments and log texts.
/// </summary>
public static class Resources
{
    public const string NETSH_COMMAND_NAME = "netsh";
    public const string ELEVATED_PROCESS_VERB = "runas";

    // SetAdapterIP, static: interface ipv4 set address name="X" static IP MASK
    public const string NETSH_SET_ADDRESS_ARGUMENTS_START = "interface ipv4 set address name=\"";
    public const string NETSH_SET_ADDRESS_ARGUMENTS_MIDDLE = "\" static ";
    public const string NETSH_SET_ADDRESS_ARGUMENTS_END = " ";

    // DeleteAdapterAllWinsAddresses: interface ipv4 delete winsservers name=X all
    public const string NETSH_DELETE_WINSSERVERS_ARGUMENTS_START_NAME = "interface ipv4 delete winsservers name=";
    public const string NETSH_DELETE_WINSSERVERS_ARGUMENTS_END_NAME = " all";
    public const string DELETED_WINSSERVERS_LOGMESSAGE_START = "Deleted all WINS servers of adapter ";
    public const string DELETE_WINSSERVERS_FAILED_LOGMESSAGE_START = "Failed to delete the WINS servers of adapter ";
    public const string DELETED_WINSSERVERS_LOGMESSAGE_END = ".";

    // DeleteAdapterAllDnsAddresses: interface ipv4 delete dnsservers name=X all
    public const string NETSH_DELETE_DNSSERVERS_ARGUMENTS_START_NAME = "interface ipv4 delete dnsservers name=";
    public const string NETSH_DELETE_DNSSERVERS_ARGUMENTS_END_NAME = " all";
    public const string DELETED_DNSSERVERS_LOGMESSAGE_START = "Deleted all DNS servers of adapter ";
    public const string DELETE_DNSSERVERS_FAILED_LOGMESSAGE_START = "Failed to delete the DNS servers of adapter ";
    public const string DELETED_DNSSERVERS_LOGMESSAGE_END = ".";

    // ClearARPCache: interface ipv4 delete arpcache
    public const string NETSH_DELETE_ARPCACHE_ARGUMENTS = "interface ipv4 delete arpcache";
    public const string CLEARED_ARPCACHE_LOGMESSAGE = "Cleared the ARP cache.";
    public const string CLEAR_ARPCACHE_FAILED_LOGMESSAGE = "Failed to clear the ARP cache.";
}
