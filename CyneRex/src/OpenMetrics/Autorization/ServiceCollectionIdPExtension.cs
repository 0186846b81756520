using System;
using Microsoft.Extensions.DependencyInjection;

namespace OpenMetrics.Autorization;

internal static class ServiceCollectionIdPExtension
{
    /// <summary>
    /// Registers the IdP options and the token getter as a typed client, whose builder goes to
    /// configureClient.
    /// </summary>
    public static IServiceCollection AddIdPTokenGetter(this IServiceCollection services, IdPOptions options, Action<IHttpClientBuilder> configureClient)
    {
        services.AddSingleton(options);
        configureClient(services.AddHttpClient<ITokenRequester, IdPTokenGetter>());
        return services;
    }
}
