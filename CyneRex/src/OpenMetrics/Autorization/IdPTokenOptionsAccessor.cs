using System;

namespace OpenMetrics.Autorization;

/// <summary>
/// Resolves the IdP's endpoints under its issuer address.
/// </summary>
internal class IdPTokenOptionsAccessor : IEndpointResolver
{
    private readonly IdPOptions options;

    public IdPTokenOptionsAccessor(IdPOptions options)
    {
        this.options = options;
    }

    public Uri ResolveEndpoint(EndpointType endpointType)
    {
        // Trailing slashes are trimmed first, so an issuer path with or without a final '/' gives
        // the same '/connect/token' suffix with no doubled slash. Any other endpoint type throws.
        return endpointType switch
        {
            EndpointType.Token => new Uri(options.IssuerUri.AbsoluteUri.TrimEnd('/') + "/connect/token"),
            _ => throw new ArgumentOutOfRangeException(nameof(endpointType)),
        };
    }
}
