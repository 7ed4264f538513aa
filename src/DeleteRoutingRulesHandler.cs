/*
 * Removes routes for a named adapter. DeleteRoutingRulesCommand holds the adapter name and the
 * request's rule list. DeleteRoutingRulesHandler resolves the name to an interface index and turns
 * each rule into a RouteEntry that carries that index. It then hands the whole list to
 * RouteManager.RemoveRoutes in one call. Every exception is caught and turned into a
 * FailureResult, so the caller only ever sees success or failure.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Delete routing rules action.
/// </summary>
public sealed class DeleteRoutingRulesCommand
{
    private readonly string mAdapterName;
    /// <summary>
    /// Holds the caller's RepeatedField reference itself, not a copy, so later changes to that list
    /// are seen by the handler through GetRoutingRules.
    /// </summary>
    private readonly Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> mRoutingRules;

    /// <summary>
    /// The constructor. 
    /// </summary>
    /// <param name="adapterName">UEA name.</param>
    /// <param name="routingRules">Routing rules.</param>
    public DeleteRoutingRulesCommand(string adapterName, Google.Protobuf.Collections.RepeatedField<LormeTixTap.RoutingRuleField> routingRules)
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

/// <summary>
/// Delete UEA routing rules.
/// </summary>
public sealed class DeleteRoutingRulesHandler : ICommandHandler<DeleteRoutingRulesCommand>
{
    private readonly ILogger<DeleteRoutingRulesHandler> mLogger;

    /// <summary>
    /// The construcor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    public DeleteRoutingRulesHandler(ILogger<DeleteRoutingRulesHandler> logger)
    {
        mLogger = logger;
    }

    /// <inheritdoc/>
    public HandlerResult Handle(DeleteRoutingRulesCommand dAction)
    {
        try
        {
            var routingData = new List<RouteEntry>();
            var ifindex = IpAddressManager.GetInterfaceIndex(dAction.GetAdapterName());
            // An interface index of 1 is refused here. Throwing keeps it on the shared failure
            // path below, so no route is removed.
            if (ifindex == 1)
                throw new Exception(Errors.WRONGPARAMETERS);

            var routingRules = dAction.GetRoutingRules();

            foreach (var rule in routingRules)
            {
                var rd = new RouteEntry();
                rd.SetDestination(rule.SubnetIP);
                rd.SetNextHop(rule.SubnetMask);
                rd.SetMask(rule.GatewayIP);
                rd.SetInterfaceIndex(ifindex);
                routingData.Add(rd);
            }

            // Runs once, after every rule has been converted. An empty rule list still reaches
            // this call, as an empty list.
            RouteManager.RemoveRoutes(routingData);

            mLogger.LogInformation(Messages.LOCALDONE);
            return new SuccessResult();
  
        }
        catch (Exception e)
        {
            // Any failure from the lookup, the conversion or the removal lands here. Only its
            // message is logged, and the caller receives a FailureResult instead of an exception.
            mLogger.LogError(e.Message);
            return new FailureResult();
        }
    }



}
