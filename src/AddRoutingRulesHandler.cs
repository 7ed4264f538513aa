/*
 * Adds routes for a named adapter by the same steps the delete handler uses. The name in the
 * AddRoutingRulesCommand is resolved to an interface index, and each of its rules becomes a
 * RouteEntry carrying that index. The full list then goes to RouteManager.AddRoutes in one call. Any
 * exception, including the one thrown for an index of 1, becomes a FailureResult.
 */
using Microsoft.Extensions.Logging;

/// <summary>
/// Add UEA routing rules.
/// </summary>
public sealed class AddRoutingRulesHandler : ICommandHandler<AddRoutingRulesCommand>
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
    public HandlerResult Handle(AddRoutingRulesCommand aAction)
    {
        try
        {
            var routingData = new List<RouteEntry>();
            var ifindex = IpAddressManager.GetInterfaceIndex(aAction.GetAdapterName());
            if (ifindex == 1)
                throw new Exception(Errors.WRONGPARAMETERS);

            var routingRules = aAction.GetRoutingRules();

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
