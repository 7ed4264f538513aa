/// <summary>
/// Immutable carrier for the adapter name of a DNS clearing request.
/// </summary>
public sealed class ShellCommand
{
    private readonly string adapterName;

    public ShellCommand(string adapterName)
    {
        this.adapterName = adapterName;
    }

    public string GetAdapterName()
    {
        return adapterName;
    }
}
