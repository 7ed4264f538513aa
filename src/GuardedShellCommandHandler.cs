/*
 * Runs netsh with fixed arguments from the resources and logs the result. The content of the
 * command object is never read. The result depends only on whether Start or WaitForExit throws,
 * with a wait of up to fifteen seconds after which the process is killed; for example, a missing
 * executable raises an exception and leads to the failure branch.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics;

public sealed class GuardedShellCommandHandler : ICommandHandler<ClearArpCommand>
{
    readonly ILogger<GuardedShellCommandHandler> _logger;

    public GuardedShellCommandHandler(ILogger<GuardedShellCommandHandler> logger)
    {
        _logger = logger;
    }

    public HandlerResult Handle(ClearArpCommand command)
    {
        // Catching every exception means this handler never throws. Only the fixed failure message
        // is logged, without the exception's details.
        try
        {
            using Process netshProcess = new Process();
            netshProcess.StartInfo.FileName = Resources.NETSH_COMMAND_NAME;
            netshProcess.StartInfo.Verb = Resources.ELEVATED_PROCESS_VERB;
            netshProcess.StartInfo.UseShellExecute = false;
            netshProcess.StartInfo.CreateNoWindow = true;
            netshProcess.StartInfo.RedirectStandardOutput = true;
            netshProcess.StartInfo.Arguments = Resources.NETSH_DELETE_ARPCACHE_ARGUMENTS;
            netshProcess.Start();
            if (!netshProcess.WaitForExit(15000))
                netshProcess.Kill();

            _logger.LogInformation(Resources.CLEARED_ARPCACHE_LOGMESSAGE);
            return new SuccessResult();
        }
        catch
        {
            _logger.LogError(Resources.CLEAR_ARPCACHE_FAILED_LOGMESSAGE);
            return new FailureResult();
        }
    }
}
