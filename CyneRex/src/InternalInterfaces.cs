/*
 * Internal contracts used inside the assembly: key/value and header providers, string transforms,
 * health report filtering, user properties, token requests, mapping claims to a user, endpoint
 * resolution and a UTC clock. A small iteration scheme sits among them. An iterable hands out a
 * value provider that is polled with IsReady and GetValue and cleared with Reset, and its typed
 * iterator adds Refresh.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

internal interface IStringPairProvider
{
    ValueTuple<string, string> GetKeyValue();
}

/// <summary>
/// Adds a typed GetEnumerator, while the inherited GetIterator still returns the untyped provider.
/// </summary>
internal interface ITypedIterable<T> : IIterable
{
    IIterator<T> GetEnumerator();
}

internal interface IStringTransform
{
    string Transform(string value);
}

internal interface IHealthReportFilter
{
    HealthReport Filter(HealthReport report);
}

internal interface IRefreshable
{
    void Refresh();
}

internal interface IUserProperties
{
    string GetClientId();
    long GetSessionTime();
    IReadOnlyDictionary<string, object> GetUserProperties();
    void SetUserProperties(IReadOnlyDictionary<string, object> properties);
}

internal interface ITokenRequester
{
    Task<JwtSecurityToken> RequestToken(TokenRequestContext context, CancellationToken cancellationToken);
    Task<JwtSecurityToken> RequestToken(IdPClientOptions options, CancellationToken cancellationToken);
    Task<JwtSecurityToken> RequestTokenWithCredentials(IdPClientOptions options, string username, string password, string scope, CancellationToken cancellationToken);
}

internal interface IValueProvider
{
    bool IsReady();
    object GetValue();
    void Reset();
}

internal interface IClaimsMapper
{
    ResolvedUser ResolveUser(ClaimsPrincipal principal);
}

internal interface IStringMapProvider
{
    IReadOnlyDictionary<string, string> GetHeaders();
}

internal interface IIterator<T> : IValueProvider, IRefreshable
{
    /// <summary>
    /// new hides the object-returning GetValue, so callers get T through IIterator&lt;T&gt; and
    /// object through IValueProvider.
    /// </summary>
    new T GetValue();
}

internal interface IIterable
{
    IValueProvider GetIterator();
}

internal interface IEndpointResolver
{
    Uri ResolveEndpoint(EndpointType endpointType);
}

internal interface ITimestampProvider
{
    DateTimeOffset GetUtcNow();
}
