/*
 * Clears the addresses of a named adapter through IpAddressManager.RemoveAddresses. Any
 * exception, including the one thrown for an index of 1, becomes a FailureResult.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Clear UEA IP addresses.
/// </summary>
public sealed class ClearIpAddressesHandler : ICommandHandler<ClearIpAddressesCommand>
{
    private readonly ILogger<ClearIpAddressesHandler> mLogger;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    public ClearIpAddressesHandler(ILogger<ClearIpAddressesHandler> logger)
    {
        mLogger = logger;
    }

    /// <inheritdoc/>
    public HandlerResult Handle(ClearIpAddressesCommand aAction)
    {
        try
        {
            IpAddressManager.RemoveAddresses(aAction.GetAdapterName());

            mLogger.LogInformation(Messages.LOCALDONE);
            return new SuccessResult();
        }
        catch (Exception e)
        {
            mLogger.LogError(e.Message);
            return new FailureResult();
        }
    }
}
