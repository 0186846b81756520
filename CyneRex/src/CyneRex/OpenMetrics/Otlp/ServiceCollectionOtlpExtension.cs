/*
 * Sets up OpenTelemetry metric export over OTLP. It adds an HTTP/protobuf exporter to the given
 * URL and the diagnostics hardware and software meters, then passes the builder to the caller's
 * configure action.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using CyneRex.OpenMetrics.Autorization;

namespace CyneRex.OpenMetrics.Otlp;


public static class ServiceCollectionOtlpExtension
{
    public static IServiceCollection AddOtlpMetrics(this IServiceCollection services, string url, Action<MeterProviderBuilder> configure)
    {
        services.AddOpenTelemetry()
            .WithMetrics(builder =>
            {
                builder.AddOtlpExporter((exporterOptions, readerOptions) =>
                    {
                        exporterOptions.Protocol = OtlpExportProtocol.HttpProtobuf;
                        // new Uri throws for a relative or malformed url.
                        exporterOptions.Endpoint = new Uri(url);
                    })
                    .AddDiagnosticsHardwareInfoMetrics()
                    .AddDiagnosticsSoftwareMetrics();
                
                // The caller's configure runs last, so it can add meters or readers after the
                // exporter and built-in meters are in place.
                configure(builder);
            });

        return services;
    }
    
    
}
