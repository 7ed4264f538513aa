/// <summary>
/// Immutable carrier for the one value a WINS clearing request needs: the adapter name.
/// </summary>
public sealed class PathValue
{
    private readonly string value;

    public PathValue(string value)
    {
        this.value = value;
    }

    public string GetValue()
    {
        return value;
    }
}
