/*
 * Starts the service as its own process (the built program, as Program.cs joins it) on a fresh
 * Unix socket, gives the tests a gRPC client on that socket, and gathers what the stand-ins say
 * on the service's stderr. Run under stubs/run, so netsh and iphlpapi are the stand-ins.
 */
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Grpc.Net.Client;
using LormeTixTap;

public sealed class ServiceFixture : IDisposable
{
    private readonly Process mService;
    private readonly List<string> mSaid = new List<string>();

    public LormeTixTap.LormeTix.LormeTixClient Client { get; }

    /// <summary>A real adapter of this machine: up, not loopback, with an IPv4 address.</summary>
    public NetworkInterface Adapter { get; } = NetworkInterface.GetAllNetworkInterfaces().First(n =>
        n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
        && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));

    public ServiceFixture()
    {
        var socketPath = Path.Combine(Path.GetTempPath(), $"lormetix-{Guid.NewGuid():N}.sock");
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardError = true };
        start.ArgumentList.Add("AdapterConfigurationService.dll");
        start.ArgumentList.Add("--ServiceConfiguration:SocketPath=" + socketPath);
        mService = Process.Start(start)!;
        mService.ErrorDataReceived += (_, e) => { lock (mSaid) if (e.Data != null) mSaid.Add(e.Data); };
        mService.BeginErrorReadLine();

        for (var i = 0; i < 300 && !File.Exists(socketPath); i++)
            Thread.Sleep(100);

        var handler = new SocketsHttpHandler
        {
            ConnectCallback = async (_, token) =>
            {
                var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                await socket.ConnectAsync(new UnixDomainSocketEndPoint(socketPath), token);
                return new NetworkStream(socket, true);
            }
        };
        Client = new LormeTixTap.LormeTix.LormeTixClient(GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = handler }));
    }

    public int AdapterIndex => Adapter.GetIPProperties().GetIPv4Properties().Index;

    /// <summary>
    /// The lines the stand-ins have said that contain the text, waiting up to five seconds for
    /// the count wanted, since the service's stderr is read as it comes.
    /// </summary>
    public List<string> Said(string text, int wanted = 1)
    {
        for (var i = 0; ; i++)
        {
            List<string> found;
            lock (mSaid)
                found = mSaid.Where(l => l.Contains(text)).ToList();
            if (found.Count >= wanted || i == 50)
                return found;
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        mService.Kill();
        mService.WaitForExit();
    }
}
