/*
 * Runs the adb tool with fixed arguments from the resources and logs the result. The content of the
 * command object is never read. The result depends only on whether Start or WaitForExit throws,
 * with a wait of up to fifteen seconds after which the process is killed; for example, a missing
 * executable raises an exception and leads to the failure branch.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics;

public sealed class GuardedShellCommandHandler : IEntryFactory<ClearArpCommand>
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
            using Process adbProcess = new Process();
            adbProcess.StartInfo.FileName = Resources.ADB_COMMAND_NAME;
            adbProcess.StartInfo.Verb = Resources.ELEVATED_PROCESS_VERB;
            adbProcess.StartInfo.UseShellExecute = false;
            adbProcess.StartInfo.CreateNoWindow = true;
            adbProcess.StartInfo.RedirectStandardOutput = true;
            adbProcess.StartInfo.Arguments = Resources.FLUSH_ADB_LOGCAT_ARGUMENTS;
            adbProcess.Start();
            if (!adbProcess.WaitForExit(15000))
                adbProcess.Kill();

            _logger.LogInformation(Resources.FLUSH_ADB_SUCCESS_LOGMESSAGE);
            return new SuccessResult();
        }
        catch
        {
            _logger.LogError(Resources.FLUSH_ADB_FAILED_LOGMESSAGE);
            return new FailureResult();
        }
    }
}
