using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using Global.Config;
using OpenTelemetry.Metrics;

namespace OpenMetrics.Meters;

/// <summary>
/// The hardware meter observes machine facts, the software meter the running process.
/// </summary>
internal static class DiagnosticsMetersExtension
{
    internal const string HardwareMeterName = "CyneRex.Diagnostics.HardwareInfo";
    internal const string SoftwareMeterName = "CyneRex.Diagnostics.Software";

    private static readonly Meter HardwareMeter = new(HardwareMeterName);
    private static readonly Meter SoftwareMeter = new(SoftwareMeterName, BuildInfo.ProductVersion);

    /// <summary>
    /// Runs once, on first use of the class, for example when either Add method is called. The
    /// names given to AddMeter must match the meter names here, or nothing is collected.
    /// </summary>
    static DiagnosticsMetersExtension()
    {
        HardwareMeter.CreateObservableGauge("hardware.processor.count", () => Environment.ProcessorCount);
        // "By" is the unit for bytes.
        HardwareMeter.CreateObservableGauge("hardware.memory.available", () => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes, "By");

        // Built once and attached to every software measurement.
        KeyValuePair<string, object> version = new("product.version", BuildInfo.ProductVersion);
        // Evaluated on each collection; the Process is disposed every time to release its handle.
        SoftwareMeter.CreateObservableGauge("process.thread.count", () =>
        {
            using Process process = Process.GetCurrentProcess();
            return new Measurement<int>(process.Threads.Count, version);
        });
        SoftwareMeter.CreateObservableGauge("process.memory.working_set", () => new Measurement<long>(Environment.WorkingSet, version), "By");
    }

    public static MeterProviderBuilder AddDiagnosticsHardwareInfoMetrics(this MeterProviderBuilder builder)
    {
        return builder.AddMeter(HardwareMeterName);
    }

    public static MeterProviderBuilder AddDiagnosticsSoftwareMetrics(this MeterProviderBuilder builder)
    {
        return builder.AddMeter(SoftwareMeterName);
    }
}
