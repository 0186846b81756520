/// <summary>
/// Context of a token request; nothing reads it yet.
/// </summary>
internal class TokenRequestContext
{
}

/// <summary>
/// The client the token getter signs in as; the library's caller supplies it through options.
/// </summary>
public class IdPClientOptions
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string Scope { get; set; }
}

internal class ResolvedUser
{
}

internal enum EndpointType
{
    Token,
}
