// Example for Global.Config and CyneRex: wires the metrics and token plumbing against the IdP and
// OTLP collector stand-ins (stubs/Servers) at the address in the first argument, exports once and
// exits.
using System;
using System.Net.Http;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Global.Config;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;

Uri stubs = new(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
Uri collector = new(stubs, "v1/metrics");
Console.WriteLine($"{BuildInfo.Manufacturer} {BuildInfo.ProductVariant} {BuildInfo.ProductVersion}, build {BuildInfo.BuildId}");

ServiceCollection services = new();
services.Configure<IdPClientOptions>(client =>
{
    client.ClientId = "metrics-example";
    client.ClientSecret = "example-secret";
    client.Scope = "metrics";
});
// The collector address must be absolute; a relative one only throws UriFormatException once
// MeterProvider is resolved.
services.AddMetricsStaticInfo()
    .AddOAuth(stubs.ToString())
    .AddOtlpAuth()
    .AddOtlpMetrics(collector.ToString(), _ => { });
using ServiceProvider provider = services.BuildServiceProvider();

Console.WriteLine($"user id: {provider.GetRequiredService<IMetricsStaticInfo>().UserId}");
string token = await provider.GetRequiredService<ITokenGenerator>().GetToken();
Console.WriteLine($"token came: {token.Length > 0}");
Console.WriteLine($"metrics exported: {provider.GetRequiredService<MeterProvider>().ForceFlush()}");
// This is the same name the tests take from nameof(TokenDelegatingHandler); an empty body is
// enough to show whether the bearer header was attached.
HttpClient client = provider.GetRequiredService<IHttpClientFactory>().CreateClient("TokenDelegatingHandler");
using HttpResponseMessage response = await client.PostAsync(collector, new ByteArrayContent(Array.Empty<byte>()));
Console.WriteLine($"request through the token client: {(int)response.StatusCode}");
