using System;

namespace OpenMetrics.Autorization;

internal class IdPOptions
{
    /// <summary>
    /// Base address of the issuer. The token endpoint is resolved as /connect/token beneath it.
    /// </summary>
    public Uri IssuerUri { get; set; }
}
