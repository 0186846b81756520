using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace OpenMetrics.Autorization;

/// <summary>
/// Hands out the IdP's access token, kept in the cache until shortly before it expires.
/// </summary>
internal class TokenGenerator : ITokenGenerator
{
    private static readonly TimeSpan RenewBeforeExpiry = TimeSpan.FromSeconds(30);

    private readonly ITokenRequester requester;
    private readonly IMemoryCache cache;
    private readonly IOptions<IdPClientOptions> options;

    public TokenGenerator(ITokenRequester requester, IMemoryCache cache, IOptions<IdPClientOptions> options)
    {
        this.requester = requester;
        this.cache = cache;
        this.options = options;
    }

    public async Task<string> GetToken()
    {
        // One entry per client id, so clients that share the cache keep separate tokens.
        string key = nameof(TokenGenerator) + ":" + options.Value.ClientId;
        if (cache.TryGetValue(key, out string token))
        {
            return token;
        }
        JwtSecurityToken jwt = await requester.RequestToken(options.Value, CancellationToken.None);
        // ValidTo is UTC, so it is taken at offset zero. A token valid to 12:00:00 leaves the
        // cache at 11:59:30, and the next call fetches a new one.
        cache.Set(key, jwt.RawData, new DateTimeOffset(jwt.ValidTo, TimeSpan.Zero) - RenewBeforeExpiry);
        return jwt.RawData;
    }
}
