/*
 * Registers the metrics static info as one shared singleton instance.
 */
using Microsoft.Extensions.DependencyInjection;
using static OpenMetrics.Metrics.IMetricsStaticInfo;

namespace CyneRex.OpenMetrics.Metrics;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddMetricsStaticInfo(this IServiceCollection services)
    {
        // global:: is needed because, inside CyneRex, the name OpenMetrics binds to
        // CyneRex.OpenMetrics.
        services.AddSingleton<global::OpenMetrics.Metrics.IMetricsStaticInfo, global::OpenMetrics.Metrics.MetricsStaticInfo>();
        
        return services;
    }
}
