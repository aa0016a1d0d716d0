// Stand-in for the sign-in browser window, which is not rebuilt here: it requests the start address
// with the credentials that it was given and returns where the authority redirects it.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;

namespace Ixdalin.Stubs.Authority
{
    /// <summary>
    /// A browser that signs in with fixed credentials; given none, it is closed at once.
    /// </summary>
    public class StandInBrowser : IBrowser
    {
        private readonly string _userName;
        private readonly string _password;

        public StandInBrowser(string userName = null, string password = null)
        {
            _userName = userName;
            _password = password;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            if (_userName == null)
            {
                return new BrowserResult { ResultType = BrowserResultType.UserCancel };
            }

            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            using (var request = new HttpRequestMessage(HttpMethod.Get, options.StartUrl))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(_userName + ":" + _password)));
                var response = await client.SendAsync(request, cancellationToken);

                return response.StatusCode == HttpStatusCode.Redirect
                    ? new BrowserResult { ResultType = BrowserResultType.Success, Response = response.Headers.Location.OriginalString }
                    : new BrowserResult { ResultType = BrowserResultType.HttpError, Error = response.StatusCode.ToString() };
            }
        }
    }
}
