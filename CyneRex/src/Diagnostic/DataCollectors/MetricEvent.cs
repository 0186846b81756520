/*
 * Lists the kinds of metric event, numbered from zero in declaration order.
 */
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;
using OpenMetrics.Metrics;
using OpenTelemetry;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;

namespace Diagnostic.DataCollectors;

public enum MetricEvent {
    /// <summary>
    /// Only this value is explicit, so inserting or reordering members renumbers every later one;
    /// ThreadInfo is currently 17.
    /// </summary>
    CreateComponent = 0,
    AddActionFromMenu,
    RecordAction,
    OpenTool,
    BrowserToolClick,
    OpenBlock,
    OpenProject,
    DebugProject,
    SelectActionOption,
    OpenSettingsPage,
    KeepAlive,
    OpenTaskSettings,
    StartDebugProject,
    ExecuteAction,
    HardwareInfo,
    DeviceInfo,
    HealthCheck,
    ThreadInfo,
}
