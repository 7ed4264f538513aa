/*
 * Deletes every DNS server of the adapter named in a DeleteDnsServersCommand by running netsh,
 * and reports success only when netsh exits with code zero within fifteen seconds; a run that
 * outlasts them is killed. A name containing whitespace, control characters or a double quote is
 * rejected before any process starts, because the name is placed directly into the argument string.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

public sealed class DeleteDnsServersHandler : ICommandHandler<DeleteDnsServersCommand>
{
    readonly ILogger<DeleteDnsServersHandler> _logger;

    public DeleteDnsServersHandler(ILogger<DeleteDnsServersHandler> logger)
    {
        _logger = logger;
    }

    public HandlerResult Handle(DeleteDnsServersCommand command)
    {
        string adapterName = command.GetAdapterName();

        if (adapterName != null && adapterName.Any(c => char.IsWhiteSpace(c) || char.IsControl(c) || c == '"'))
        {
            _logger.LogError(Resources.DELETE_DNSSERVERS_FAILED_LOGMESSAGE_START + adapterName + Resources.DELETED_DNSSERVERS_LOGMESSAGE_END);
            return new FailureResult();
        }

        using var netshProcess = new System.Diagnostics.Process();
        netshProcess.StartInfo.FileName = Resources.NETSH_COMMAND_NAME;
        netshProcess.StartInfo.Verb = Resources.ELEVATED_PROCESS_VERB;
        netshProcess.StartInfo.UseShellExecute = false;
        netshProcess.StartInfo.CreateNoWindow = true;
        netshProcess.StartInfo.RedirectStandardOutput = true;
        netshProcess.StartInfo.Arguments = String.Concat(Resources.NETSH_DELETE_DNSSERVERS_ARGUMENTS_START_NAME, adapterName, Resources.NETSH_DELETE_DNSSERVERS_ARGUMENTS_END_NAME);
        netshProcess.Start();
        if (!netshProcess.WaitForExit(15000))
            netshProcess.Kill();

        if (netshProcess.HasExited && netshProcess.ExitCode == 0)
        {
            _logger.LogInformation(Resources.DELETED_DNSSERVERS_LOGMESSAGE_START + adapterName + Resources.DELETED_DNSSERVERS_LOGMESSAGE_END);
            return new SuccessResult();
        }
        else
        {
            _logger.LogError(Resources.DELETE_DNSSERVERS_FAILED_LOGMESSAGE_START + adapterName + Resources.DELETED_DNSSERVERS_LOGMESSAGE_END);
            return new FailureResult();
        }
    }
}
