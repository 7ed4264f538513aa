/// <summary>
/// Add IP addressed to UEA action.
/// </summary>
public sealed class AddIpAddressesCommand
{
    private readonly string mAdapterName;
    /// <summary>
    /// The addresses and the masks are kept as two separate lists, taken by reference from the
    /// request. This class does not relate an address to a mask or compare the two lengths.
    /// </summary>
    private readonly Google.Protobuf.Collections.RepeatedField<string> mIps;
    private readonly Google.Protobuf.Collections.RepeatedField<string> mMasks;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="ips">IP addressed to add.</param>
    /// <param name="masks">Network masks.</param>
    /// <param name="adapterName">UEA name.</param>
    public AddIpAddressesCommand(Google.Protobuf.Collections.RepeatedField<string> ips, Google.Protobuf.Collections.RepeatedField<string> masks, string adapterName)
    {
        // The parameter order (ips, masks, name) differs from the field order. The service passes
        // request.IPs, request.Masks and request.AdapterName in exactly that order.
        mAdapterName = adapterName;
        mIps = ips;
        mMasks = masks;
    }

    /// <summary>
    /// UEA name.
    /// </summary>
    /// <returns>UEA name.</returns>
    public string GetAdapterName() {
        return mAdapterName;
    }

    /// <summary>
    /// IP addresses to add.
    /// </summary>
    /// <returns>IP addresses to add.</returns>
    public Google.Protobuf.Collections.RepeatedField<string> GetIps() {
        return mIps;
    }

    /// <summary>
    /// Network masks.
    /// </summary>
    /// <returns>Network masks.</returns>
    public Google.Protobuf.Collections.RepeatedField<string> GetMasks() {
        return mMasks;
    }
}
