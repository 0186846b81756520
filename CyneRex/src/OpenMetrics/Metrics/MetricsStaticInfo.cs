using System;

namespace OpenMetrics.Metrics;

/// <summary>
/// The client identity is the OS user name.
/// </summary>
internal class MetricsStaticInfo : IMetricsStaticInfo
{
    public string UserId => Environment.UserName;
}
