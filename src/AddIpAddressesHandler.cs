/*
 * Adds addresses to a named adapter. Each address is paired with the mask at the same position
 * and handed to IpAddressManager.AddAddress. Any exception, including the one thrown for an index
 * of 1, becomes a FailureResult; addresses added before it stay added.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Add IP addresses to UEA.
/// </summary>
public sealed class AddIpAddressesHandler : ICommandHandler<AddIpAddressesCommand>
{
    private readonly ILogger<AddIpAddressesHandler> mLogger;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    public AddIpAddressesHandler(ILogger<AddIpAddressesHandler> logger)
    {
        mLogger = logger;
    }

    /// <inheritdoc/>
    public HandlerResult Handle(AddIpAddressesCommand aAction)
    {
        try
        {
            var ips = aAction.GetIps();
            var masks = aAction.GetMasks();

            for (var i = 0; i < ips.Count; i++)
            {
                IpAddressManager.AddAddress(ips[i], masks[i], aAction.GetAdapterName());
            }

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
