/*
 * Registers authorization services. AddOAuth points the identity-provider token getter at the
 * given issuer, gives its client the auth message handler, and adds a memory cache and a singleton
 * token generator. AddOtlpAuth registers a named HTTP client whose requests pass through the token
 * delegating handler.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OpenMetrics.Autorization;

namespace CyneRex.OpenMetrics.Autorization;

public static class ServiceCollectionAuthExtension
{
    /// <summary>
    /// The url must be absolute; otherwise new Uri throws while services are being registered.
    /// </summary>
    public static IServiceCollection AddOAuth(this IServiceCollection services, string url)
    {
        services.AddSingleton<IEndpointResolver, IdPTokenOptionsAccessor>();
        services.AddTransient<IdPAuthHttpMessageHandler>();
        services.AddIdPTokenGetter(new IdPOptions()
        {
            IssuerUri = new Uri(url)
        }, client =>
        {
            client.AddHttpMessageHandler<IdPAuthHttpMessageHandler>();
        });
        services.AddMemoryCache();
        services.AddSingleton<ITokenGenerator, TokenGenerator>();
        return services;
    }

    public static IServiceCollection AddOtlpAuth(this IServiceCollection services)
    {
        // The client's name is the handler's type name, so consumers must use that name to get it.
        services.AddTransient<TokenDelegatingHandler>()
            .AddHttpClient(nameof(TokenDelegatingHandler)).AddHttpMessageHandler<TokenDelegatingHandler>();

        return services;
    }
}
