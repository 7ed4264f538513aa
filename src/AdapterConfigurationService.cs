/*
 * Exposes the adapter operations as gRPC calls and forwards each one to its own injected handler.
 * Every method follows the same order: log the request, wrap its fields in a command object, call
 * Handle, then map the result to the reply's status enum. Only a SuccessResult maps to Success;
 * anything else, including null, maps to Error. Handle runs synchronously on the calling thread,
 * and the reply is wrapped with Task.FromResult, so a call stays blocked until its handler
 * finishes. Beyond these handlers the service keeps no state.
 */
using Microsoft.Extensions.Logging;
using LormeTixTap;
using Grpc.Core;

/// <summary>
/// Service for tools functionality.
/// </summary>
public sealed class AdapterConfigurationService : LormeTixTap.LormeTix.LormeTixBase
{
    /// <summary>
    /// Serves SetAdapterIP.
    /// </summary>
    private readonly InterfaceConfigHandler mSetAdapterIPDispatcher;

    private readonly ClearIpAddressesHandler mClearUEAIPAddressesDispatcher;
    /// <summary>
    /// Serves the WINS call. Its type, DeleteWinsServersHandler, differs from the DNS handler's
    /// DeleteDnsServersHandler, which is what keeps the two apart.
    /// </summary>
    private readonly DeleteWinsServersHandler mDeleteAdapterAllWinsAddressesDispatcher;
    private readonly DeleteDnsServersHandler mDeleteAdapterAllDnsAddressesDispatcher;
    private readonly AddIpAddressesHandler mAddIPAddressesToUEADispatcher;
    private readonly DeleteRoutingRulesHandler mDeleteRoutingRulesDispatcher;
    private readonly GuardedShellCommandHandler mClearARPCacheDispatcher;
    private readonly AddRoutingRulesHandler mAddUEARoutingRulesDispatcher;

    private readonly ILogger<AdapterConfigurationService> mlogger;

    /// <summary>
    /// Ths constructor.
    /// </summary>
    /// <param name="logger">The logging service.</param>
    /// <param name="setAdapterIPDispatcher">Set adapter IP handler.</param>
    /// <param name="deleteAdapterAllDnsAddressesDispatcher">DNS addresses from UEA clearing handler.</param>
    /// <param name="deleteAdapterAllWinsAddressesDispatcher">WINS addresses from UEA clearing handler.</param>
    /// <param name="addIPAddressesToUEADispatcher">adding IP addresses to UEA handler.</param>
    /// <param name="clearARPCacheDispatcher">Clear ARP cache handler.</param>
    /// <param name="clearUEAIPAddressesDispatcher">IP addresses from UEA clearing handler.</param>
    /// <param name="addUEARoutingRulesDispatcher">Add UEA rouning rules handler.</param>
    /// <param name="deleteRoutingRulesDispatcher">Delete UEA routing rules handler.</param>
    public AdapterConfigurationService(ILogger<AdapterConfigurationService> logger, InterfaceConfigHandler setAdapterIPDispatcher, DeleteDnsServersHandler deleteAdapterAllDnsAddressesDispatcher,
        DeleteWinsServersHandler deleteAdapterAllWinsAddressesDispatcher, AddIpAddressesHandler addIPAddressesToUEADispatcher,
        GuardedShellCommandHandler clearARPCacheDispatcher, ClearIpAddressesHandler clearUEAIPAddressesDispatcher,
        AddRoutingRulesHandler addUEARoutingRulesDispatcher, DeleteRoutingRulesHandler deleteRoutingRulesDispatcher)
    {
        // The parameter order differs from the field order. Dependency injection resolves each
        // argument by its type, so every handler type must be registered for this service to be
        // created.
        mlogger = logger;
        mSetAdapterIPDispatcher = setAdapterIPDispatcher;
        mClearUEAIPAddressesDispatcher = clearUEAIPAddressesDispatcher;
        mDeleteAdapterAllWinsAddressesDispatcher = deleteAdapterAllWinsAddressesDispatcher;
        mDeleteAdapterAllDnsAddressesDispatcher = deleteAdapterAllDnsAddressesDispatcher;
        mAddIPAddressesToUEADispatcher = addIPAddressesToUEADispatcher;
        mDeleteRoutingRulesDispatcher = deleteRoutingRulesDispatcher;
        mClearARPCacheDispatcher = clearARPCacheDispatcher;
        mAddUEARoutingRulesDispatcher = addUEARoutingRulesDispatcher;
    }

    /// <inheritdoc/>
    public override Task<SetAdapterIPReply> SetAdapterIP(SetAdapterIPRequest request, ServerCallContext context) {
        mlogger.LogInformation($"Set adapter: {request.AdapterName}, IP - {request.Ip}, mask - {request.Mask}, is UseDHCP - {request.UseDHCP}");
        // All four values are passed on as given. No choice between a static address and DHCP is
        // made here.
        var act = new InterfaceConfig(request.AdapterName, request.Ip, request.Mask, request.UseDHCP);
        var res = mSetAdapterIPDispatcher.Handle(act);
        //Result is the return data field
        var reply = new SetAdapterIPReply
        {
            Result = (res is SuccessResult) 
                        ? SetAdapterIPReply.Types.STATUS.Success 
                        : SetAdapterIPReply.Types.STATUS.Error
        };

        // The reply is already complete when it is wrapped, because Handle ran synchronously
        // above.
        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<DeleteAdapterAllDnsAddressesReply> DeleteAdapterAllDnsAddresses(DeleteAdapterAllDnsAddressesRequest request, ServerCallContext context)
    {
        mlogger.LogInformation("Clear DNS Addresses from adapter: " + request.AdapterName);
        // Only the adapter name is carried to the DeleteDnsServersHandler instance.
        var act = new DeleteDnsServersCommand(request.AdapterName);
        var res = mDeleteAdapterAllDnsAddressesDispatcher.Handle(act);

        //Result is the return data field
        var reply = new DeleteAdapterAllDnsAddressesReply
        {
            Result = (res is SuccessResult) 
                        ? DeleteAdapterAllDnsAddressesReply.Types.STATUS.Success
                        : DeleteAdapterAllDnsAddressesReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<DeleteAdapterAllWinsAddressesReply> DeleteAdapterAllWinsAddresses(DeleteAdapterAllWinsAddressesRequest request, ServerCallContext context)
    {
        mlogger.LogInformation("Clear WINS Addresses from adapter: " + request.AdapterName);
        // WINS uses a different command type, DeleteWinsServersCommand, and it too carries only the
        // adapter name.
        var act = new DeleteWinsServersCommand(request.AdapterName);
        var res = mDeleteAdapterAllWinsAddressesDispatcher.Handle(act);

        //Result is the return data field
        var reply = new DeleteAdapterAllWinsAddressesReply
        {
            Result = (res is SuccessResult) 
                        ? DeleteAdapterAllWinsAddressesReply.Types.STATUS.Success 
                        : DeleteAdapterAllWinsAddressesReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<ClearUEAIPAddressesReply> ClearUEAIPAddresses(ClearUEAIPAddressesRequest request, ServerCallContext context)
    {
        // Unlike the other calls, this log line does not include the adapter name.
        mlogger.LogInformation($"Clear all ip addresses from adapter");
        // ClearIpAddressesCommand carries only the adapter name to the ClearIpAddressesHandler.
        var act = new ClearIpAddressesCommand(request.AdapterName);
        var res = mClearUEAIPAddressesDispatcher.Handle(act);

        //Result is the return data field
        var reply = new ClearUEAIPAddressesReply
        {
            Result = (res is SuccessResult)
                        ? ClearUEAIPAddressesReply.Types.STATUS.Success
                        : ClearUEAIPAddressesReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<ClearARPCacheReply> ClearARPCache(ClearARPCacheRequest request, ServerCallContext context)
    {
        mlogger.LogInformation($"Clear ARP cache");
        // Clearing the ARP cache takes no input from the request, so the command is built empty.
        var act = new ClearArpCommand();
        var res = mClearARPCacheDispatcher.Handle(act);

        //Result is the return data field
        var reply = new ClearARPCacheReply
        {
            Result = (res is SuccessResult) 
                        ? ClearARPCacheReply.Types.STATUS.Success 
                        : ClearARPCacheReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<AddIPAddressesToUEAReply> AddIPAddressesToUEA(AddIPAddressesToUEARequest request, ServerCallContext context)
    {
        // Both lists are interpolated as objects, so the logged text depends on RepeatedField's
        // own ToString.
        mlogger.LogInformation($"Add addresses to UEA: {request.IPs}; {request.Masks}");
        // The request's lists are handed on by reference, not copied, in the constructor's order:
        // ips, masks, name.
        var act = new AddIpAddressesCommand(request.IPs, request.Masks, request.AdapterName);
        var res = mAddIPAddressesToUEADispatcher.Handle(act);

        //Result is the return data field
        var reply = new AddIPAddressesToUEAReply
        {
            Result = (res is SuccessResult) 
                        ? AddIPAddressesToUEAReply.Types.STATUS.Success 
                        : AddIPAddressesToUEAReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<AddRoutingRulesReply> AddRoutingRules(AddRoutingRulesRequest request, ServerCallContext context)
    {
        mlogger.LogInformation($"Add routing rules: {request.RoutingRules}");
        // The adapter name goes in as the first argument, which AddRoutingRulesHandler reads back
        // through GetAdapterName.
        var act = new AddRoutingRulesCommand(request.AdapterName, request.RoutingRules);
        // That handler catches every exception itself. An interface index of 1 or a failed route
        // change therefore comes back as Error, not as a gRPC fault.
        var res = mAddUEARoutingRulesDispatcher.Handle(act);

        //Result is the return data field
        var reply = new AddRoutingRulesReply
        {
            Result = (res is SuccessResult) 
                        ? AddRoutingRulesReply.Types.STATUS.Success 
                        : AddRoutingRulesReply.Types.STATUS.Error
        };

        return Task.FromResult(reply);
    }

    /// <inheritdoc/>
    public override Task<DeleteRoutingRulesReply> DeleteRoutingRules(DeleteRoutingRulesRequest request, ServerCallContext context)
    {
        mlogger.LogInformation($"Delete routing rules: {request.RoutingRules}");
        // Built the same way as for adding, but with DeleteRoutingRulesCommand. The rule list is
        // again passed by reference.
        var act = new DeleteRoutingRulesCommand(request.AdapterName, request.RoutingRules);
        var res = mDeleteRoutingRulesDispatcher.Handle(act);

        //Result is the return data field
        var reply = new DeleteRoutingRulesReply
        {
            Result = (res is SuccessResult) 
                        ? DeleteRoutingRulesReply.Types.STATUS.Success 
                        : DeleteRoutingRulesReply.Types.STATUS.Error
        };

        // The reply carries only the status. The reason for a failure is written only to the
        // handler's log.
        return Task.FromResult(reply);
    }
}
