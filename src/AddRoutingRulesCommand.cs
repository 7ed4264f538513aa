/// <summary>
/// Add routing rules action: the adapter name and the request's rule list, held by reference.
/// </summary>
public sealed class AddRoutingRulesCommand
{
    private readonly string mAdapterName;
    private readonly Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> mRoutingRules;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="adapterName">UEA name.</param>
    /// <param name="routingRules">Routing rules.</param>
    public AddRoutingRulesCommand(string adapterName, Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> routingRules)
    {
        mAdapterName = adapterName;
        mRoutingRules = routingRules;
    }

    /// <summary>
    /// UEA name.
    /// </summary>
    /// <returns>UEA name.</returns>
    public string GetAdapterName() {
        return mAdapterName;
    }

    /// <summary>
    /// Routing rules.
    /// </summary>
    /// <returns>Routing rules.</returns>
    public Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> GetRoutingRules() {
        return mRoutingRules;
    }
}
