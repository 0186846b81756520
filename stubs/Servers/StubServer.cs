// Stand-in for two outside servers the CyneRex library talks to, on one local port:
// - the IdP (a sign-in service): a POST to a path that ends in /connect/token signs in a client
//   from the settings with HTTP Basic and answers a JWT signed with a key made at start, with an
//   expiry; others get 401.
// - the OTLP collector: any other POST is read as OTLP/HTTP protobuf metrics, and the metric
//   names in the body are reported together with whether a bearer token came with it.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;

namespace Stubs.Servers;

public class StubSettings
{
    public int Port { get; set; }
    public int TokenLifetimeSeconds { get; set; }
    public List<StubClient> Clients { get; set; } = new();

    public static StubSettings Load(string path) => JsonSerializer.Deserialize<StubSettings>(File.ReadAllText(path));
}

public class StubClient
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
}

public sealed class StubServer : IDisposable
{
    private readonly StubSettings settings;
    private readonly TextWriter report;
    private readonly HttpListener listener = new();
    private readonly SigningCredentials signing = new(new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32)), SecurityAlgorithms.HmacSha256);

    public StubServer(StubSettings settings, TextWriter report)
    {
        this.settings = settings;
        this.report = TextWriter.Synchronized(report);
        listener.Prefixes.Add(Address);
    }

    public string Address => $"http://127.0.0.1:{settings.Port}/";

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        });
    }

    public void Dispose() => listener.Close();

    private void Handle(HttpListenerContext context)
    {
        using HttpListenerResponse response = context.Response;
        HttpListenerRequest request = context.Request;
        using MemoryStream body = new();
        request.InputStream.CopyTo(body);
        string authorization = request.Headers["Authorization"] ?? "";
        if (request.Url.AbsolutePath.EndsWith("/connect/token"))
        {
            IssueToken(response, authorization, Encoding.UTF8.GetString(body.ToArray()));
            return;
        }
        string names = string.Join(", ", Fields(body.ToArray(), 1).SelectMany(resource => Fields(resource, 2))
            .SelectMany(scope => Fields(scope, 2)).SelectMany(metric => Fields(metric, 1)).Select(Encoding.UTF8.GetString));
        bool bearer = authorization.StartsWith("Bearer ", StringComparison.Ordinal);
        report.WriteLine($"collector {request.Url.AbsolutePath}: metrics [{names}], bearer token: {(bearer ? "yes" : "no")}");
        response.ContentType = "application/x-protobuf";
    }

    /// <summary>
    /// Grant type and password in the form are never checked, so any listed client gets a token
    /// whose sub is the username sent; a real OAuth token endpoint verifies them.
    /// </summary>
    private void IssueToken(HttpListenerResponse response, string authorization, string form)
    {
        string[] credentials = authorization.StartsWith("Basic ", StringComparison.Ordinal)
            ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(':', 2)
            : new[] { "", "" };
        StubClient client = settings.Clients.FirstOrDefault(c => c.ClientId == credentials[0] && c.ClientSecret == credentials[^1]);
        if (client == null)
        {
            report.WriteLine($"idp: refused client '{credentials[0]}'");
            // A refusal here has an empty body, unlike a real OAuth token endpoint, which answers
            // with a JSON error.
            response.StatusCode = 401;
            return;
        }
        Dictionary<string, string> fields = form.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2)).ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => WebUtility.UrlDecode(pair[^1]));
        List<Claim> claims = new()
        {
            new Claim("sub", fields.GetValueOrDefault("username") ?? client.ClientId),
            new Claim("client_id", client.ClientId),
            new Claim("jti", Guid.NewGuid().ToString()),
        };
        if (fields.TryGetValue("scope", out string scope))
        {
            claims.Add(new Claim("scope", scope));
        }
        DateTime now = DateTime.UtcNow;
        JwtSecurityToken token = new(Address, null, claims, now, now.AddSeconds(settings.TokenLifetimeSeconds), signing);
        report.WriteLine($"idp: token for client '{client.ClientId}'");
        response.ContentType = "application/json";
        byte[] answer = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object>
        {
            ["access_token"] = new JwtSecurityTokenHandler().WriteToken(token),
            ["token_type"] = "Bearer",
            ["expires_in"] = settings.TokenLifetimeSeconds,
        });
        response.OutputStream.Write(answer);
    }

    /// <summary>
    /// The length-delimited fields with the given number in one protobuf message.
    /// </summary>
    private static IEnumerable<byte[]> Fields(byte[] message, int number)
    {
        int position = 0;
        while (position < message.Length)
        {
            ulong key = ReadVarint(message, ref position);
            switch (key & 7)
            {
                case 0:
                    ReadVarint(message, ref position);
                    break;
                case 1:
                    position += 8;
                    break;
                case 5:
                    position += 4;
                    break;
                case 2:
                    int length = (int)ReadVarint(message, ref position);
                    if ((int)(key >> 3) == number)
                    {
                        yield return message[position..(position + length)];
                    }
                    position += length;
                    break;
                default:
                    throw new InvalidDataException("unsupported protobuf wire type " + (key & 7));
            }
        }
    }

    private static ulong ReadVarint(byte[] message, ref int position)
    {
        ulong value = 0;
        for (int shift = 0; ; shift += 7)
        {
            byte next = message[position++];
            value |= (ulong)(next & 0x7F) << shift;
            if (next < 0x80)
            {
                return value;
            }
        }
    }
}
