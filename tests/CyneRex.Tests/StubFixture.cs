using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Servers;

/// <summary>
/// Runs the IdP and collector stand-ins on a free local port and wires the library as a caller
/// would.
/// </summary>
public sealed class StubFixture : IDisposable
{
    private readonly StringWriter report = new();
    private readonly StubServer server;

    public StubFixture(int tokenLifetimeSeconds = 300)
    {
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new StubServer(new StubSettings
        {
            Port = port,
            TokenLifetimeSeconds = tokenLifetimeSeconds,
            Clients = new List<StubClient> { new() { ClientId = "tests", ClientSecret = "tests-secret" } },
        }, report);
        server.Start();
    }

    public string Address => server.Address;

    /// <summary>
    /// What the stand-ins reported; each line is written before its answer is sent.
    /// </summary>
    public string Report => report.ToString();

    public ServiceProvider Services(string clientSecret = "tests-secret", string metricsUrl = null)
    {
        ServiceCollection services = new();
        services.Configure<IdPClientOptions>(client =>
        {
            client.ClientId = "tests";
            client.ClientSecret = clientSecret;
        });
        services.AddMetricsStaticInfo().AddOAuth(Address + "realms/demo").AddOtlpAuth()
            .AddOtlpMetrics(metricsUrl ?? Address + "v1/metrics", _ => { });
        return services.BuildServiceProvider();
    }

    public void Dispose() => server.Dispose();
}
