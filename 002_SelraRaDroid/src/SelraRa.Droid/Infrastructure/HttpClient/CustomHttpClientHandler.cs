/*
 * Wraps Android native networking so failures surface as managed exceptions. The constructor turns
 * on gzip and deflate response decompression, and SendAsync rethrows Java socket and I/O
 * exceptions as WebException, keeping the native exception as InnerException.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Java.Net;
using Java.IO;

namespace SelraRa.Droid.Infrastructure.HttpClient
{
    public class CustomHttpClientHandler : Xamarin.Android.Net.AndroidClientHandler
    {
        public CustomHttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run off the caller's context, and
                // any exception other than the two caught below propagates unchanged.
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (SocketException ex)
            {
                throw new WebException("Native SocketException on HTTP request: " + ex.Message, ex);
            }
            catch (IOException ex)
            {
                throw new WebException("Native IOException on HTTP request: " + ex.Message, ex);
            }
        }
    }
}
