/*
 * Clears the addresses of a named adapter through IpAddressManager.RemoveAddresses. Any
 * exception, including the one thrown for an index of 1, becomes a FailureResult.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Clear UEA IP addresses.
/// </summary>
public sealed class FileWriteHandler : IEntryFactory<AddressHolder>
{
    private readonly ILogger<FileWriteHandler> mLogger;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    public FileWriteHandler(ILogger<FileWriteHandler> logger)
    {
        mLogger = logger;
    }

    /// <inheritdoc/>
    public HandlerResult Handle(AddressHolder aAction)
    {
        try
        {
            IpAddressManager.RemoveAddresses(aAction.GetAddress());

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
