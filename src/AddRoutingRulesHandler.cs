/*
 * Adds routes for a named adapter by the same steps the delete handler uses. The name in the
 * RoutingRule is resolved to an interface index, and each of its fields becomes a RouteEntry
 * carrying that index. The full list then goes to RouteManager.AddRoutes in one call. Any
 * exception, including the one thrown for an index of 1, becomes a FailureResult.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Add UEA routing rules.
/// </summary>
public sealed class AddRoutingRulesHandler : ICommandHandler<RoutingRule>
{
    private readonly ILogger<AddRoutingRulesHandler> mLogger;

    /// <summary>
    /// The construcor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    public AddRoutingRulesHandler(ILogger<AddRoutingRulesHandler> logger)
    {
        mLogger = logger;
    }

    /// <inheritdoc/>
    public HandlerResult Handle(RoutingRule aAction)
    {
        try
        {
            var routingData = new List<RouteEntry>();
            // GetRuleName supplies the adapter name here. The service builds the RoutingRule with
            // request.AdapterName as its first argument.
            var ifindex = IpAddressManager.GetInterfaceIndex(aAction.GetRuleName());
            if (ifindex == 1)
                throw new Exception(Errors.WRONGPARAMETERS);

            var routingRules = aAction.GetFields();

            foreach (var rule in routingRules)
            {
                var rd = new RouteEntry();
                rd.SetDestination(rule.SubnetIP);
                rd.SetNextHop(rule.SubnetMask);
                rd.SetMask(rule.GatewayIP);
                rd.SetInterfaceIndex(ifindex);
                routingData.Add(rd);
            }

            // Called once with the complete list, only after every field has been converted
            // without error.
            RouteManager.AddRoutes(routingData);

            mLogger.LogInformation(Messages.LOCALDONE);
            return new SuccessResult();

        }
        catch (Exception e)
        {
            mLogger.LogError(e.Message);
            return new FailureResult();
        }
    }



}
