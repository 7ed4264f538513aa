/// <summary>
/// Immutable carrier for the one value a WINS clearing request needs: the adapter name.
/// </summary>
public sealed class DeleteWinsServersCommand
{
    private readonly string adapterName;

    public DeleteWinsServersCommand(string adapterName)
    {
        this.adapterName = adapterName;
    }

    public string GetAdapterName()
    {
        return adapterName;
    }
}
