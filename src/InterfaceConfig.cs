/// <summary>
/// Immutable carrier for one adapter request: the adapter name, an address and mask for static
/// mode, and a flag that selects DHCP instead. Values are stored exactly as given, with no checking
/// of their own.
/// </summary>
public sealed class InterfaceConfig
{
    private readonly string name;
    private readonly string ipAddress;
    private readonly string subnetMask;
    private readonly bool isDhcp;

    public InterfaceConfig(string name, string ipAddress, string subnetMask, bool isDhcp)
    {
        this.name = name;
        this.ipAddress = ipAddress;
        this.subnetMask = subnetMask;
        this.isDhcp = isDhcp;
    }

    public string GetName()
    {
        return name;
    }

    public string GetIpAddress()
    {
        return ipAddress;
    }

    public string GetSubnetMask()
    {
        return subnetMask;
    }

    public bool IsDhcp()
    {
        return isDhcp;
    }
}
