using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Autorization;
using Xunit;

public class TokenTests
{
    /// <summary>
    /// This counts issued tokens only, because refusals write an "idp: refused" line instead.
    /// </summary>
    private static int Issued(StubFixture stubs) => Regex.Matches(stubs.Report, "idp: token for client 'tests'").Count;

    [Fact]
    public async Task GetTokenReturnsTheIdPTokenAndThenTheCachedOne()
    {
        using StubFixture stubs = new();
        using ServiceProvider services = stubs.Services();
        ITokenGenerator tokens = services.GetRequiredService<ITokenGenerator>();

        // The stub matches only the /connect/token suffix, so the realms/demo part comes from the
        // client side alone.
        Assert.Equal(stubs.Address + "realms/demo/connect/token", services.GetRequiredService<IEndpointResolver>().ResolveEndpoint(EndpointType.Token).AbsoluteUri);
        string token = await tokens.GetToken();
        JwtSecurityToken jwt = new(token);
        // The stub signs with its own Address as issuer, so this ties the token to this stub
        // instance.
        Assert.Equal(stubs.Address, jwt.Issuer);
        Assert.Equal("tests", jwt.Payload["client_id"]);
        // The second call must come from the cache: the same string, and still one issue.
        Assert.Equal(token, await tokens.GetToken());
        Assert.Equal(1, Issued(stubs));
    }

    [Fact]
    public async Task TokenExpiringWithinTheRenewalMarginIsNotKept()
    {
        using StubFixture stubs = new(tokenLifetimeSeconds: 10);
        using ServiceProvider services = stubs.Services();
        ITokenGenerator tokens = services.GetRequiredService<ITokenGenerator>();

        // With a 10-second lifetime the token is already inside the renewal margin, so every call
        // fetches a new one; this holds only while the margin exceeds 10 seconds.
        Assert.NotEqual(await tokens.GetToken(), await tokens.GetToken());
        Assert.Equal(2, Issued(stubs));
    }

    [Fact]
    public async Task UnknownClientIsRefused()
    {
        using StubFixture stubs = new();
        using ServiceProvider services = stubs.Services(clientSecret: "wrong");

        HttpRequestException error = await Assert.ThrowsAsync<HttpRequestException>(() => services.GetRequiredService<ITokenGenerator>().GetToken());
        // The stub's 401 reaches the caller as the exception's StatusCode.
        Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
    }

    [Fact]
    public async Task CredentialsArePassedOnInOrder()
    {
        using StubFixture stubs = new();
        using ServiceProvider services = stubs.Services();
        IdPClientOptions client = new() { ClientId = "tests", ClientSecret = "tests-secret" };

        JwtSecurityToken jwt = await services.GetRequiredService<ITokenRequester>()
            .RequestTokenWithCredentials(client, "alice", "password", "metrics", CancellationToken.None);
        // A sub of "alice" and a scope of "metrics" show that username, password and scope were
        // not swapped on the way to the form.
        Assert.Equal("alice", jwt.Subject);
        Assert.Equal("metrics", jwt.Payload["scope"]);
    }

    [Fact]
    public async Task NamedClientSendsTheBearerToken()
    {
        using StubFixture stubs = new();
        using ServiceProvider services = stubs.Services();
        HttpClient client = services.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(TokenDelegatingHandler));

        using HttpResponseMessage response = await client.PostAsync(stubs.Address + "v1/metrics", new ByteArrayContent(new byte[0]));
        response.EnsureSuccessStatusCode();
        // An empty body yields no metric names; "metrics []" proves the stub treated it as a
        // collector call.
        Assert.Contains("metrics [], bearer token: yes", stubs.Report);
    }
}
