/*
 * Deletes every WINS server of the adapter named in a DeleteWinsServersCommand by running netsh,
 * and reports success only when netsh exits with code zero within fifteen seconds; a run that
 * outlasts them is killed. A name containing whitespace, control characters or a double quote is
 * rejected before any process starts, because the name is placed directly into the argument string.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

public sealed class DeleteWinsServersHandler : ICommandHandler<DeleteWinsServersCommand>
{
    readonly ILogger<DeleteWinsServersHandler> _logger;

    public DeleteWinsServersHandler(ILogger<DeleteWinsServersHandler> logger)
    {
        _logger = logger;
    }

    public HandlerResult Handle(DeleteWinsServersCommand command)
    {
        string adapterName = command.GetAdapterName();

        // A space or quote in the name could split or end the netsh argument it is placed in. A
        // null name passes this check and is concatenated as an empty string.
        if (adapterName != null && adapterName.Any(c => char.IsWhiteSpace(c) || char.IsControl(c) || c == '"'))
        {
            _logger.LogError(Resources.DELETE_WINSSERVERS_FAILED_LOGMESSAGE_START + adapterName + Resources.DELETED_WINSSERVERS_LOGMESSAGE_END);
            return new FailureResult();
        }

        using var netshProcess = new System.Diagnostics.Process();
        netshProcess.StartInfo.FileName = Resources.NETSH_COMMAND_NAME;
        netshProcess.StartInfo.Verb = Resources.ELEVATED_PROCESS_VERB;
        netshProcess.StartInfo.UseShellExecute = false;
        netshProcess.StartInfo.CreateNoWindow = true;
        netshProcess.StartInfo.RedirectStandardOutput = true;
        netshProcess.StartInfo.Arguments = String.Concat(Resources.NETSH_DELETE_WINSSERVERS_ARGUMENTS_START_NAME, adapterName, Resources.NETSH_DELETE_WINSSERVERS_ARGUMENTS_END_NAME);
        netshProcess.Start();
        if (!netshProcess.WaitForExit(15000))
            netshProcess.Kill();

        // HasExited is checked before ExitCode because reading ExitCode while the process is still
        // running throws. A netsh run that outlasts the 15000 ms wait is killed and therefore
        // reported as a failure.
        if (netshProcess.HasExited && netshProcess.ExitCode == 0)
        {
            _logger.LogInformation(Resources.DELETED_WINSSERVERS_LOGMESSAGE_START + adapterName + Resources.DELETED_WINSSERVERS_LOGMESSAGE_END);
            return new SuccessResult();
        }
        else
        {
            _logger.LogError(Resources.DELETE_WINSSERVERS_FAILED_LOGMESSAGE_START + adapterName + Resources.DELETED_WINSSERVERS_LOGMESSAGE_END);
            return new FailureResult();
        }
    }
}
