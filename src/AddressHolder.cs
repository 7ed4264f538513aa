/// <summary>
/// Immutable wrapper that stores one address string unchecked and returns it unchanged.
/// </summary>
public sealed class AddressHolder
{
    private readonly string address;

    public AddressHolder(string address)
    {
        this.address = address;
    }

    public string GetAddress()
    {
        return address;
    }
}
