/// <summary>
/// Add routing rules action: the adapter name and the request's rule list, held by reference.
/// </summary>
public sealed class RoutingRule
{
    private readonly string mRuleName;
    private readonly Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> mFields;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="ruleName">UEA name.</param>
    /// <param name="fields">Routing rules.</param>
    public RoutingRule(string ruleName, Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> fields)
    {
        mRuleName = ruleName;
        mFields = fields;
    }

    /// <summary>
    /// UEA name.
    /// </summary>
    /// <returns>UEA name.</returns>
    public string GetRuleName() {
        return mRuleName;
    }

    /// <summary>
    /// Routing rules.
    /// </summary>
    /// <returns>Routing rules.</returns>
    public Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> GetFields() {
        return mFields;
    }
}
