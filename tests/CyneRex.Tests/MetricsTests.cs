using System;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;
using Xunit;

public class MetricsTests
{
    [Fact]
    public void BothMetersReachTheOtlpEndpoint()
    {
        using StubFixture stubs = new();
        using (ServiceProvider services = stubs.Services())
        {
            Assert.True(services.GetRequiredService<MeterProvider>().ForceFlush());
        }
        // The report joins names with ", " in the order they appear in the body, so each meter's
        // instruments must keep this order.
        Assert.Contains("hardware.processor.count, hardware.memory.available", stubs.Report);
        Assert.Contains("process.thread.count, process.memory.working_set", stubs.Report);
    }

    [Fact]
    public void RelativeUrlFailsWhenTheMeterProviderIsBuilt()
    {
        ServiceCollection services = new();
        services.AddOtlpMetrics("v1/metrics", _ => { });
        using ServiceProvider provider = services.BuildServiceProvider();
        // Registration accepts the relative URL; the failure shows only when MeterProvider is
        // first resolved.
        Assert.Throws<UriFormatException>(() => provider.GetRequiredService<MeterProvider>());
    }

    [Fact]
    public void UserIdResolvesThroughDependencyInjection()
    {
        ServiceCollection services = new();
        services.AddMetricsStaticInfo();
        using ServiceProvider provider = services.BuildServiceProvider();
        // UserId is the operating system user name of the test process.
        Assert.Equal(Environment.UserName, provider.GetRequiredService<IMetricsStaticInfo>().UserId);
    }
}
