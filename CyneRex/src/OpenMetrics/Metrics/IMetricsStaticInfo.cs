namespace OpenMetrics.Metrics;

/// <summary>
///  Интерфейс, который содержит клиентскую информацию
/// </summary>
public interface IMetricsStaticInfo
{
    /// <summary>
    /// Client identity exposed to metric consumers.
    /// </summary>
    string UserId { get; }
}
