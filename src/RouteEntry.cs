/*
 * Describes one route as destination, next hop and mask text plus an interface index, all settable
 * after construction, and renders the fields as a single line of text.
 */
using System.Text;

/// <summary>
/// As a record, this type compares all four fields by value. RouteManager relies on that for
/// Contains and Remove, so changing a field after an entry is placed in a list also changes which
/// entries it equals.
/// </summary>
public sealed record RouteEntry
{
    private string destination;
    private string nextHop;
    private string mask;
    private int interfaceIndex;

    public string GetDestination()
    {
        return destination;
    }

    public void SetDestination(string value)
    {
        destination = value;
    }

    public string GetNextHop()
    {
        return nextHop;
    }

    public void SetNextHop(string value)
    {
        nextHop = value;
    }

    public string GetMask()
    {
        return mask;
    }

    public void SetMask(string value)
    {
        mask = value;
    }

    public int GetInterfaceIndex()
    {
        return interfaceIndex;
    }

    public void SetInterfaceIndex(int value)
    {
        interfaceIndex = value;
    }

    /// <summary>
    /// Builds the text from a fixed prefix, the labelled fields written by AppendFields and a
    /// closing brace. AppendFields always returns true, so a space always comes before the brace.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(StringDecoder.DecodeString(-2114596156));
        builder.Append(StringDecoder.DecodeString(-2114596564));
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    private bool AppendFields(StringBuilder builder)
    {
        builder.Append(StringDecoder.DecodeString(-2114596574));
        builder.Append(GetDestination());
        builder.Append(StringDecoder.DecodeString(-2114596595));
        builder.Append(GetNextHop());
        builder.Append(StringDecoder.DecodeString(-2114596490));
        builder.Append(GetMask());
        builder.Append(StringDecoder.DecodeString(-2114596516));
        builder.Append(GetInterfaceIndex().ToString());
        return true;
    }
}
