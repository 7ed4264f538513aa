/// <summary>
/// Immutable carrier for the adapter name of a DNS clearing request.
/// </summary>
public sealed class DeleteDnsServersCommand
{
    private readonly string adapterName;

    public DeleteDnsServersCommand(string adapterName)
    {
        this.adapterName = adapterName;
    }

    public string GetAdapterName()
    {
        return adapterName;
    }
}
