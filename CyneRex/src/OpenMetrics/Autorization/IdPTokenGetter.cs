using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace OpenMetrics.Autorization;

/// <summary>
/// Posts token requests to the IdP's token endpoint. The client that asks travels with the request
/// for IdPAuthHttpMessageHandler, which signs the client in.
/// </summary>
internal class IdPTokenGetter : ITokenRequester
{
    /// <summary>
    /// Key under which Post stores the asking client's options on the request, so a handler further
    /// down the pipeline can read them.
    /// </summary>
    internal static readonly HttpRequestOptionsKey<IdPClientOptions> Client = new(nameof(IdPClientOptions));

    private readonly HttpClient client;
    private readonly IEndpointResolver endpoints;
    private readonly IOptions<IdPClientOptions> clientOptions;

    public IdPTokenGetter(HttpClient client, IEndpointResolver endpoints, IOptions<IdPClientOptions> clientOptions)
    {
        this.client = client;
        this.endpoints = endpoints;
        this.clientOptions = clientOptions;
    }

    public Task<JwtSecurityToken> RequestToken(TokenRequestContext context, CancellationToken cancellationToken)
    {
        return RequestToken(clientOptions.Value, cancellationToken);
    }

    public Task<JwtSecurityToken> RequestToken(IdPClientOptions options, CancellationToken cancellationToken)
    {
        // Client-credentials grant. A null Scope leaves the scope field out of the form, because
        // Post drops every field whose value is null.
        return Post(options, cancellationToken, ("grant_type", "client_credentials"), ("scope", options.Scope));
    }

    public Task<JwtSecurityToken> RequestTokenWithCredentials(IdPClientOptions options, string username, string password, string scope, CancellationToken cancellationToken)
    {
        // Password grant. A null username, password or scope is left out of the form, not sent as
        // an empty value.
        return Post(options, cancellationToken, ("grant_type", "password"), ("username", username), ("password", password), ("scope", scope));
    }

    private async Task<JwtSecurityToken> Post(IdPClientOptions options, CancellationToken cancellationToken, params (string Name, string Value)[] fields)
    {
        using HttpRequestMessage request = new(HttpMethod.Post, endpoints.ResolveEndpoint(EndpointType.Token))
        {
            Content = new FormUrlEncodedContent(fields.Where(field => field.Value != null)
                .Select(field => new KeyValuePair<string, string>(field.Name, field.Value))),
        };
        // Set before sending, so the handler can see which client to sign in.
        request.Options.Set(Client, options);
        using HttpResponseMessage response = await client.SendAsync(request, cancellationToken);
        // A non-success status throws HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();
        using JsonDocument body = JsonDocument.Parse(await response.Content.ReadAsStringAsync(cancellationToken));
        // GetProperty throws KeyNotFoundException when the response has no access_token.
        return new JwtSecurityToken(body.RootElement.GetProperty("access_token").GetString());
    }
}
