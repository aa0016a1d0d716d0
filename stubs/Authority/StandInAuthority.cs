// Stand-in for the OpenID Connect authority, a sign-in service that is not rebuilt here: a plain
// HTTP server on this machine serving discovery, keys, token, authorize and userinfo endpoints to
// the library's sign-in and refresh calls, for the users that its caller adds.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;

namespace Ixdalin.Stubs.Authority
{
    /// <summary>
    /// An OpenID Connect authority bound to 127.0.0.1 on a free port.
    /// </summary>
    public sealed class StandInAuthority : IDisposable
    {
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private readonly ConcurrentDictionary<string, User> _refreshTokens = new ConcurrentDictionary<string, User>();
        private readonly ConcurrentDictionary<string, User> _accessTokens = new ConcurrentDictionary<string, User>();
        private readonly ConcurrentDictionary<string, CodeGrant> _codes = new ConcurrentDictionary<string, CodeGrant>();
        private readonly JwtSecurityTokenHandler _tokenHandler = new JwtSecurityTokenHandler();
        private readonly HttpListener _listener = new HttpListener();
        private RSA _rsa;
        private SigningCredentials _signingCredentials;

        public StandInAuthority()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Address + "/");
        }

        /// <summary>
        /// The authority's address, which is also its issuer name.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Lifetime of the access and identity tokens that it issues.
        /// </summary>
        public int TokenLifetimeSeconds { get; set; } = 3600;

        public void AddUser(string name, string password, params Claim[] claims)
        {
            lock (_users)
            {
                _users[name] = new User { Name = name, Password = password, Claims = claims };
            }
        }

        /// <summary>
        /// Makes the signing key and starts serving.
        /// </summary>
        public void Start()
        {
            _rsa = RSA.Create(2048);
            var key = new RsaSecurityKey(_rsa) { KeyId = Guid.NewGuid().ToString("N") };
            _signingCredentials = new SigningCredentials(key, SecurityAlgorithms.RsaSha256);

            _listener.Start();
            Task.Run(ServeAsync);
        }

        public void Dispose()
        {
            _listener.Close();
            _rsa?.Dispose();
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }

                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    Console.Error.WriteLine($"Stand-in authority: {e}");
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            switch (request.Url.AbsolutePath)
            {
                case "/.well-known/openid-configuration":
                    WriteJson(response, 200, new Dictionary<string, object>
                    {
                        ["issuer"] = Address,
                        ["jwks_uri"] = Address + "/jwks",
                        ["authorization_endpoint"] = Address + "/authorize",
                        ["token_endpoint"] = Address + "/token",
                        ["userinfo_endpoint"] = Address + "/userinfo",
                    });
                    break;
                case "/jwks":
                    var parameters = _rsa.ExportParameters(false);
                    WriteJson(response, 200, new Dictionary<string, object>
                    {
                        ["keys"] = new[]
                        {
                            new Dictionary<string, string>
                            {
                                ["kty"] = "RSA",
                                ["use"] = "sig",
                                ["alg"] = SecurityAlgorithms.RsaSha256,
                                ["kid"] = _signingCredentials.Key.KeyId,
                                ["n"] = Base64UrlEncoder.Encode(parameters.Modulus),
                                ["e"] = Base64UrlEncoder.Encode(parameters.Exponent),
                            },
                        },
                    });
                    break;
                case "/authorize":
                    Authorize(request, response);
                    break;
                case "/token":
                    Token(ReadForm(request), response);
                    break;
                case "/userinfo":
                    var bearer = request.Headers["Authorization"]?.Substring("Bearer ".Length);
                    if (bearer == null || !_accessTokens.TryGetValue(bearer, out var user))
                    {
                        response.StatusCode = 401;
                        return;
                    }

                    var claims = user.Claims.GroupBy(claim => claim.Type)
                        .ToDictionary(group => group.Key, group => group.Count() == 1 ? (object)group.First().Value : group.Select(claim => claim.Value).ToArray());
                    claims["sub"] = user.Name;
                    claims["name"] = user.Name;
                    WriteJson(response, 200, claims);
                    break;
                default:
                    response.StatusCode = 404;
                    break;
            }
        }

        /// <summary>
        /// Takes the user's credentials by HTTP Basic and redirects back with a code, or refuses.
        /// </summary>
        private void Authorize(HttpListenerRequest request, HttpListenerResponse response)
        {
            var credentials = request.Headers["Authorization"];
            var user = credentials != null && credentials.StartsWith("Basic ")
                ? FindUser(Encoding.UTF8.GetString(Convert.FromBase64String(credentials.Substring("Basic ".Length))))
                : null;
            if (user == null)
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic");
                return;
            }

            var query = request.QueryString;
            var code = NewSecret();
            _codes[code] = new CodeGrant
            {
                User = user,
                ClientId = query["client_id"],
                Nonce = query["nonce"],
                CodeChallenge = query["code_challenge"],
            };

            response.StatusCode = 302;
            // redirect_uri is used exactly as sent, with no check against a registered address,
            // whereas OAuth 2.0 requires the authority to match it against the client's
            // registration.
            response.RedirectLocation = $"{query["redirect_uri"]}?code={code}&state={Uri.EscapeDataString(query["state"] ?? string.Empty)}";
        }

        private User FindUser(string nameAndPassword)
        {
            var separator = nameAndPassword.IndexOf(':');
            return separator < 0 ? null : FindUser(nameAndPassword.Substring(0, separator), nameAndPassword.Substring(separator + 1));
        }

        private User FindUser(string name, string password)
        {
            lock (_users)
            {
                return name != null && _users.TryGetValue(name, out var user) && user.Password == password ? user : null;
            }
        }

        private void Token(IDictionary<string, string> form, HttpListenerResponse response)
        {
            // No grant here checks client_id or client_secret, whereas an OAuth 2.0 authority must
            // authenticate a confidential client at the token endpoint.
            form.TryGetValue("grant_type", out var grantType);
            User user = null;
            CodeGrant codeGrant = null;
            switch (grantType)
            {
                case "password":
                    form.TryGetValue("username", out var name);
                    form.TryGetValue("password", out var password);
                    user = FindUser(name, password);
                    break;
                case "refresh_token":
                    if (form.TryGetValue("refresh_token", out var refreshToken))
                    {
                        _refreshTokens.TryRemove(refreshToken, out user);
                    }

                    break;
                case "authorization_code":
                    // Only the S256 method is checked, and a code requested without code_challenge
                    // can never be redeemed here. PKCE in OAuth 2.0 is optional and also allows
                    // the plain method.
                    if (form.TryGetValue("code", out var code) && _codes.TryRemove(code, out codeGrant)
                        && form.TryGetValue("code_verifier", out var verifier)
                        && Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) == codeGrant.CodeChallenge)
                    {
                        user = codeGrant.User;
                    }

                    break;
                default:
                    WriteJson(response, 400, new Dictionary<string, object> { ["error"] = "unsupported_grant_type" });
                    return;
            }

            if (user == null)
            {
                WriteJson(response, 400, new Dictionary<string, object> { ["error"] = "invalid_grant" });
                return;
            }

            var now = DateTime.UtcNow;
            var expires = now.AddSeconds(TokenLifetimeSeconds);
            var accessToken = _tokenHandler.CreateEncodedJwt(null, null,
                new ClaimsIdentity(new[] { new Claim("sub", user.Name), new Claim("name", user.Name) }.Concat(user.Claims)),
                now, expires, now, _signingCredentials);
            var newRefreshToken = NewSecret();
            _accessTokens[accessToken] = user;
            _refreshTokens[newRefreshToken] = user;

            var body = new Dictionary<string, object>
            {
                ["access_token"] = accessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = TokenLifetimeSeconds,
                ["refresh_token"] = newRefreshToken,
            };
            if (codeGrant != null)
            {
                body["id_token"] = _tokenHandler.CreateEncodedJwt(Address, codeGrant.ClientId,
                    new ClaimsIdentity(new[] { new Claim("sub", user.Name), new Claim("nonce", codeGrant.Nonce ?? string.Empty) }),
                    now, expires, now, _signingCredentials);
            }

            WriteJson(response, 200, body);
        }

        private static IDictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd()
                    .Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(pair => pair.Split('=', 2))
                    .ToDictionary(
                        pair => WebUtility.UrlDecode(pair[0]),
                        pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty);
            }
        }

        private static void WriteJson(HttpListenerResponse response, int statusCode, object body)
        {
            var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            response.StatusCode = statusCode;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static string NewSecret() => Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));

        private class User
        {
            public string Name { get; set; }

            public string Password { get; set; }

            public Claim[] Claims { get; set; }
        }

        private class CodeGrant
        {
            public User User { get; set; }

            public string ClientId { get; set; }

            public string Nonce { get; set; }

            public string CodeChallenge { get; set; }
        }
    }
}
