/*
 * Each call of the service over gRPC on its socket, against a real adapter of this machine, with
 * what the netsh and iphlpapi stand-ins were told; then the rules and error paths the calls rest on.
 */
using LormeTixTap;

/// <summary>
/// xUnit gives every test in this class the one ServiceFixture, so a single service process and its
/// stderr log serve all of them. Addresses and routes added by one test are still there for the
/// next, which is why each test uses its own addresses.
/// </summary>
public sealed class AdapterConfigurationServiceTests : IClassFixture<ServiceFixture>
{
    /// <summary>
    /// This is the adapter name that the error-path tests expect to fail. The DHCP test also
    /// expects to find it echoed in a netsh line.
    /// </summary>
    private const string Missing = "nosuch0";
    private readonly ServiceFixture mService;
    private readonly LormeTixTap.LormeTix.LormeTixClient mClient;
    /// <summary>
    /// This is the name of the up, non-loopback IPv4 adapter that the fixture found. Success cases
    /// run against it.
    /// </summary>
    private readonly string mName;

    public AdapterConfigurationServiceTests(ServiceFixture service)
    {
        mService = service;
        mClient = service.Client;
        mName = service.Adapter.Name;
    }

    private static RoutingRuleField Rule(string subnet, string mask, string gateway) =>
        new RoutingRuleField { SubnetIP = subnet, SubnetMask = mask, GatewayIP = gateway };

    private AddIPAddressesToUEAReply.Types.STATUS AddAddresses(string adapter, params string[] ipsAndMasks)
    {
        var request = new AddIPAddressesToUEARequest { AdapterName = adapter };
        // Even positions of the flat argument list become IPs and odd positions become masks. For
        // example, ("a", "m1", "b", "m2") gives IPs [a, b] and masks [m1, m2], which
        // AddIpAddressesHandler then pairs by index.
        request.IPs.Add(ipsAndMasks.Where((_, i) => i % 2 == 0));
        request.Masks.Add(ipsAndMasks.Where((_, i) => i % 2 == 1));
        return mClient.AddIPAddressesToUEA(request).Result;
    }

    private AddRoutingRulesReply.Types.STATUS AddRoutes(string adapter, params RoutingRuleField[] rules)
    {
        var request = new AddRoutingRulesRequest { AdapterName = adapter };
        request.RoutingRules.Add(rules);
        return mClient.AddRoutingRules(request).Result;
    }

    private DeleteRoutingRulesReply.Types.STATUS DeleteRoutes(string adapter, params RoutingRuleField[] rules)
    {
        var request = new DeleteRoutingRulesRequest { AdapterName = adapter };
        request.RoutingRules.Add(rules);
        return mClient.DeleteRoutingRules(request).Result;
    }

    [Fact]
    public void SetAdapterIP_Static_SetsAddressAndMask()
    {
        var reply = mClient.SetAdapterIP(new SetAdapterIPRequest { AdapterName = mName, Ip = "198.51.100.7", Mask = "255.255.255.0" });

        Assert.Equal(SetAdapterIPReply.Types.STATUS.Success, reply.Result);
        // Said waits until one line holds the text and then returns every match. Single therefore
        // also fails if the same line was reported twice, and the exact address keeps lines from
        // other tests out.
        Assert.Single(mService.Said($"netsh: set adapter {mName} to static address 198.51.100.7 mask 255.255.255.0"));
    }

    [Fact]
    public void SetAdapterIP_UseDHCP_RunsNetshWhoseHiddenArgumentsItRefuses()
    {
        var reply = mClient.SetAdapterIP(new SetAdapterIPRequest { AdapterName = Missing, UseDHCP = true });

        Assert.Equal(SetAdapterIPReply.Types.STATUS.Error, reply.Result);
        // Success here is an Error reply together with netsh reporting an unknown command that
        // starts with the shown text.
        Assert.Single(mService.Said($"netsh: unknown command: interface ipv4 set address name={Missing}"));
    }

    [Fact]
    public void DeleteAdapterAllDnsAddresses_DeletesThemThroughNetsh()
    {
        var reply = mClient.DeleteAdapterAllDnsAddresses(new DeleteAdapterAllDnsAddressesRequest { AdapterName = mName });

        Assert.Equal(DeleteAdapterAllDnsAddressesReply.Types.STATUS.Success, reply.Result);
        Assert.Single(mService.Said($"netsh: deleted all dns servers of adapter {mName}"));
    }

    [Fact]
    public void DeleteAdapterAllWinsAddresses_DeletesThemThroughNetsh()
    {
        var reply = mClient.DeleteAdapterAllWinsAddresses(new DeleteAdapterAllWinsAddressesRequest { AdapterName = mName });

        Assert.Equal(DeleteAdapterAllWinsAddressesReply.Types.STATUS.Success, reply.Result);
        Assert.Single(mService.Said($"netsh: deleted all wins servers of adapter {mName}"));
    }

    [Fact]
    public void ClearARPCache_DeletesItThroughNetsh()
    {
        var reply = mClient.ClearARPCache(new ClearARPCacheRequest());

        Assert.Equal(ClearARPCacheReply.Types.STATUS.Success, reply.Result);
        // The ARP text carries no value that belongs to this call, so NotEmpty accepts any number
        // of matching lines.
        Assert.NotEmpty(mService.Said("netsh: deleted the ARP cache"));
    }

    [Fact]
    public void AddIPAddressesToUEA_AddsEachAddressWithItsMask_AndRefusesOneAlreadyPresent()
    {
        Assert.Equal(AddIPAddressesToUEAReply.Types.STATUS.Success,
            AddAddresses(mName, "198.51.100.10", "255.255.255.0", "198.51.100.11", "255.255.0.0"));

        Assert.Single(mService.Said($"AddIPAddress address 198.51.100.10 mask 255.255.255.0 if_index {mService.AdapterIndex} -> 0"));
        Assert.Single(mService.Said($"AddIPAddress address 198.51.100.11 mask 255.255.0.0 if_index {mService.AdapterIndex} -> 0"));
        // The same address and mask again, so the expected Error comes from adding an address
        // already present, which the handler's catch reports as FailureResult.
        Assert.Equal(AddIPAddressesToUEAReply.Types.STATUS.Error, AddAddresses(mName, "198.51.100.10", "255.255.255.0"));
    }

    [Fact]
    public void ClearUEAIPAddresses_DeletesTheAddedAddresses()
    {
        AddAddresses(mName, "198.51.100.20", "255.255.255.0");

        var reply = mClient.ClearUEAIPAddresses(new ClearUEAIPAddressesRequest { AdapterName = mName });

        Assert.Equal(ClearUEAIPAddressesReply.Types.STATUS.Success, reply.Result);
        // The address added above must show up in a delete line with the adapter's IPv4 index.
        Assert.Single(mService.Said($"DeleteIPAddress address 198.51.100.20 mask 255.255.255.0 if_index {mService.AdapterIndex} -> 0"));
    }

    [Fact]
    public void AddRoutingRules_AddsEachRoute()
    {
        Assert.Equal(AddRoutingRulesReply.Types.STATUS.Success, AddRoutes(mName,
            Rule("203.0.113.0", "255.255.255.192", "198.51.100.1"), Rule("203.0.113.64", "255.255.255.224", "198.51.100.2")));

        Assert.Single(mService.Said($"CreateIpForwardEntry destination 203.0.113.0 mask 255.255.255.192 gateway 198.51.100.1 if_index {mService.AdapterIndex} -> 0"));
        Assert.Single(mService.Said($"CreateIpForwardEntry destination 203.0.113.64 mask 255.255.255.224 gateway 198.51.100.2 if_index {mService.AdapterIndex} -> 0"));
    }

    [Fact]
    public void DeleteRoutingRules_DeletesTheRoute_AndFailsForOneNotThere()
    {
        var rule = Rule("203.0.113.128", "255.255.255.192", "198.51.100.3");
        AddRoutes(mName, rule);

        Assert.Equal(DeleteRoutingRulesReply.Types.STATUS.Success, DeleteRoutes(mName, rule));
        Assert.Single(mService.Said($"DeleteIpForwardEntry destination 203.0.113.128 mask 255.255.255.192 gateway 198.51.100.3 if_index {mService.AdapterIndex} -> 0"));
        // The route was removed by the first delete, so the same delete now expects Error.
        Assert.Equal(DeleteRoutingRulesReply.Types.STATUS.Error, DeleteRoutes(mName, rule));
    }

    [Fact]
    public void AddRoutingRules_RouteAlreadyAdded_IsAddedAgainOnlyAfterItsDeletion()
    {
        var rule = Rule("203.0.113.192", "255.255.255.192", "198.51.100.4");
        // The second add of the same rule must not produce a second CreateIpForwardEntry line, as
        // checked below.
        AddRoutes(mName, rule);
        AddRoutes(mName, rule);
        DeleteRoutes(mName, rule);
        // Stderr lines are gathered in order, so waiting for the delete line first means both
        // earlier add calls have been read when the create lines are counted. That count must be
        // exactly one.
        Assert.Single(mService.Said("DeleteIpForwardEntry destination 203.0.113.192"));
        Assert.Single(mService.Said("CreateIpForwardEntry destination 203.0.113.192"));

        AddRoutes(mName, rule);

        // After the deletion the rule is added again. Said then waits for two create lines, the
        // first add and this one, and each must report a result of 0.
        Assert.All(mService.Said("CreateIpForwardEntry destination 203.0.113.192", 2), line => Assert.EndsWith("-> 0", line));
    }

    [Fact]
    public void AdapterThisMachineLacks_GivesError()
    {
        var rule = Rule("203.0.113.0", "255.255.255.0", "198.51.100.5");

        // Every call that resolves the adapter name is expected to fail for a name this machine
        // lacks. The DNS call is included although it goes through netsh instead.
        Assert.Equal(AddIPAddressesToUEAReply.Types.STATUS.Error, AddAddresses(Missing, "198.51.100.30", "255.255.255.0"));
        Assert.Equal(ClearUEAIPAddressesReply.Types.STATUS.Error,
            mClient.ClearUEAIPAddresses(new ClearUEAIPAddressesRequest { AdapterName = Missing }).Result);
        Assert.Equal(AddRoutingRulesReply.Types.STATUS.Error, AddRoutes(Missing, rule));
        Assert.Equal(DeleteRoutingRulesReply.Types.STATUS.Error, DeleteRoutes(Missing, rule));
        Assert.Equal(DeleteAdapterAllDnsAddressesReply.Types.STATUS.Error,
            mClient.DeleteAdapterAllDnsAddresses(new DeleteAdapterAllDnsAddressesRequest { AdapterName = Missing }).Result);
    }

    [Fact]
    public void LoopbackAdapter_IsRefusedForRoutesAndAddresses()
    {
        var rule = Rule("203.0.113.0", "255.255.255.0", "198.51.100.6");

        // These four calls look up an interface index, and index 1 is refused with
        // Errors.WRONGPARAMETERS, so "lo" is expected to fail for each.
        Assert.Equal(AddIPAddressesToUEAReply.Types.STATUS.Error, AddAddresses("lo", "198.51.100.40", "255.255.255.0"));
        Assert.Equal(ClearUEAIPAddressesReply.Types.STATUS.Error,
            mClient.ClearUEAIPAddresses(new ClearUEAIPAddressesRequest { AdapterName = "lo" }).Result);
        Assert.Equal(AddRoutingRulesReply.Types.STATUS.Error, AddRoutes("lo", rule));
        Assert.Equal(DeleteRoutingRulesReply.Types.STATUS.Error, DeleteRoutes("lo", rule));
    }

    [Fact]
    public void InputThatWouldBreakTheNetshArguments_GivesError()
    {
        // The space makes DeleteWinsServersHandler reject the name before any netsh process
        // starts.
        Assert.Equal(DeleteAdapterAllWinsAddressesReply.Types.STATUS.Error,
            mClient.DeleteAdapterAllWinsAddresses(new DeleteAdapterAllWinsAddressesRequest { AdapterName = mName + " x" }).Result);
        // An octet of 256 is no valid IPv4 address, so this static setting is expected to fail.
        Assert.Equal(SetAdapterIPReply.Types.STATUS.Error,
            mClient.SetAdapterIP(new SetAdapterIPRequest { AdapterName = mName, Ip = "198.51.100.256", Mask = "255.255.255.0" }).Result);
    }
}
