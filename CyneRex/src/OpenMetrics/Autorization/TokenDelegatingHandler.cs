using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;

namespace OpenMetrics.Autorization;

/// <summary>
/// Puts the bearer token from ITokenGenerator on every request of its named client.
/// </summary>
internal class TokenDelegatingHandler : DelegatingHandler
{
    private readonly ITokenGenerator tokens;

    public TokenDelegatingHandler(ITokenGenerator tokens)
    {
        this.tokens = tokens;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await tokens.GetToken());
        return await base.SendAsync(request, cancellationToken);
    }
}
