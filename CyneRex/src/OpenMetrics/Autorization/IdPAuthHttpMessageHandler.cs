using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OpenMetrics.Autorization;

/// <summary>
/// Signs the requesting client in to the IdP with HTTP Basic: its id and secret.
/// </summary>
internal class IdPAuthHttpMessageHandler : DelegatingHandler
{
    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request.Options.TryGetValue(IdPTokenGetter.Client, out IdPClientOptions client))
        {
            string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(client.ClientId + ":" + client.ClientSecret));
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
        }
        return base.SendAsync(request, cancellationToken);
    }
}
