/*
 * Switches a named adapter between DHCP and a static address by running netsh, then logs the
 * outcome. A DHCP request for an adapter that already uses DHCP succeeds at once without running
 * anything. Otherwise the adapter name is checked, and for static mode the address and mask are
 * checked too, before all of them are concatenated into the netsh arguments. Success requires
 * netsh to exit with code zero within sixty seconds; a run that outlasts them is killed.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

public sealed class InterfaceConfigHandler : ICommandHandler<InterfaceConfig>
{
    readonly ILogger<InterfaceConfigHandler> _logger;

    public InterfaceConfigHandler(ILogger<InterfaceConfigHandler> logger)
    {
        _logger = logger;
    }

    public HandlerResult Handle(InterfaceConfig command)
    {
        bool isDhcp = command.IsDhcp();
        string ipAddress = command.GetIpAddress();
        string subnetMask = command.GetSubnetMask();
        string interfaceName = command.GetName();

        // Because of the short-circuit, IsDhcpEnabled is only queried for DHCP requests. An
        // unknown adapter name yields false there, so the request falls through to netsh.
        if (isDhcp && IsDhcpEnabled(interfaceName))
        {
            return new SuccessResult();
        }

        if ((interfaceName != null && interfaceName.Contains('"')) || (!isDhcp && (!IPAddress.TryParse(ipAddress, out _) || !IPAddress.TryParse(subnetMask, out _))))
        {
            return new FailureResult();
        }

        using var netshProcess = new System.Diagnostics.Process();
        netshProcess.StartInfo.FileName = Resources.NETSH_COMMAND_NAME;
        netshProcess.StartInfo.Verb = Resources.ELEVATED_PROCESS_VERB;
        netshProcess.StartInfo.UseShellExecute = false;
        netshProcess.StartInfo.CreateNoWindow = true;
        netshProcess.StartInfo.RedirectStandardOutput = true;
        // The DHCP form ends after the adapter name, while the static form appends the address and
        // then the mask.
        netshProcess.StartInfo.Arguments = isDhcp
            ? Resources.NETSH_SET_ADDRESS_ARGUMENTS_START + interfaceName + StringDecoder.DecodeString(-2114596310)
            : Resources.NETSH_SET_ADDRESS_ARGUMENTS_START + interfaceName + Resources.NETSH_SET_ADDRESS_ARGUMENTS_MIDDLE + ipAddress + Resources.NETSH_SET_ADDRESS_ARGUMENTS_END + subnetMask;
        netshProcess.Start();
        if (!netshProcess.WaitForExit(60000))
            netshProcess.Kill();

        // ExitCode throws while the process is still running, so HasExited is tested first. A
        // netsh run longer than 60000 ms is killed and takes the failure path.
        if (netshProcess.HasExited && netshProcess.ExitCode == 0)
        {
            string successMessage = isDhcp
                ? StringDecoder.DecodeString(-2114596323) + interfaceName + StringDecoder.DecodeString(-2114596254)
                : StringDecoder.DecodeString(-2114596323) + interfaceName + StringDecoder.DecodeString(-2114596339) + ipAddress + StringDecoder.DecodeString(-2114596241) + subnetMask;
            _logger.LogInformation(successMessage);
            return new SuccessResult();
        }

        string failureMessage = isDhcp
            ? StringDecoder.DecodeString(-2114596165) + interfaceName + StringDecoder.DecodeString(-2114596111)
            : StringDecoder.DecodeString(-2114596165) + interfaceName + StringDecoder.DecodeString(-2114596187);
        _logger.LogError(failureMessage);
        return new FailureResult();
    }

    /// <summary>
    /// Returns the IPv4 DHCP flag of the first adapter whose name matches, ignoring case under the
    /// current culture, and returns false when no adapter matches or it has no IPv4 properties.
    /// </summary>
    private static bool IsDhcpEnabled(string interfaceName)
    {
        foreach (NetworkInterface itf in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (string.Equals(itf.Name, interfaceName, StringComparison.CurrentCultureIgnoreCase))
            {
                return itf.GetIPProperties().GetIPv4Properties()?.IsDhcpEnabled ?? false;
            }
        }
        return false;
    }
}
