using OpenMetrics.Metrics;

namespace OpenMetrics.Metrics;

/// <summary>
///  Определение набора метрик, которые планируются к сбору и отправке на сервер
/// </summary>
public enum MetricEventOtlp
{
    /// <summary>
    /// Starts at 0 here while CreateComponent is 0 in MetricEvent, so the numeric values of the two
    /// enums do not line up.
    /// </summary>
    HardwareInfo = 0,
    CreateComponent,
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
    ExecuteAction
}
