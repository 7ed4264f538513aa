/*
 * Starts the service: registers gRPC and every handler the service takes, binds
 * ServiceConfiguration, and has Kestrel listen with HTTP/2 on its Unix domain socket.
 */
using LormeTix.Options;
using Microsoft.AspNetCore.Server.Kestrel.Core;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddGrpc();
builder.Services.AddSingleton<InterfaceConfigHandler>();
builder.Services.AddSingleton<DeleteDnsServersHandler>();
builder.Services.AddSingleton<DeleteWinsServersHandler>();
builder.Services.AddSingleton<AddIpAddressesHandler>();
builder.Services.AddSingleton<GuardedShellCommandHandler>();
builder.Services.AddSingleton<ClearIpAddressesHandler>();
builder.Services.AddSingleton<AddRoutingRulesHandler>();
builder.Services.AddSingleton<DeleteRoutingRulesHandler>();

var serviceConfiguration = builder.Configuration.GetSection("ServiceConfiguration")
    .Get<ServiceConfiguration>(options => options.BindNonPublicProperties = true);
builder.WebHost.ConfigureKestrel(options =>
    options.ListenUnixSocket(serviceConfiguration.SocketPath, listen => listen.Protocols = HttpProtocols.Http2));

var app = builder.Build();
app.MapGrpcService<AdapterConfigurationService>();
app.Run();
