/// <summary>
/// Immutable carrier for the adapter name of a request to clear the added IP addresses.
/// </summary>
public sealed class ClearIpAddressesCommand
{
    private readonly string adapterName;

    public ClearIpAddressesCommand(string adapterName)
    {
        this.adapterName = adapterName;
    }

    public string GetAdapterName()
    {
        return adapterName;
    }
}
