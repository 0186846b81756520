/*
 * Read-only client details (user, product, locale, app version, platform, OS and language), each
 * exposed as a string property.
 */
using OpenTelemetry;

namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
///  Интерфейс, который содержит клиентскую информацию
/// </summary>
public interface IAmplitudeStaticInfo
{
    /// <summary>
    /// In an interface this member is public without the modifier, like the eight others.
    /// </summary>
    string UserId { get; }
    public string ProductId { get; }
    public string ProductName { get; }
    public string ProductLocale { get; }
    public string AppVersion { get; }
    public string Platform { get; }
    public string OsName { get; }
    public string OsVersion { get; }
    public string Language { get; }
}
