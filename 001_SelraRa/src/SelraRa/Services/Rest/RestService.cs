/*
 * Wraps one lazily created HttpClient for GET and POST calls that return the response body as a
 * string. They return null when the body is empty or, when JSON is expected, is not a JSON object
 * or array. The client is built on first use with App.HttpClientHandler when one is set, a
 * 10-second timeout and a no-cache header.
 */
using SelraRa.Infrastructure;
using SelraRa.Services.AppDiagnostics;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SelraRa.Services.Rest
{
    public class RestService : IRestService
    {
        private HttpClient client;

        public HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    if (App.HttpClientHandler == null)
                    {
                        client = new HttpClient();
                    }
                    else
                    {
                        client = new HttpClient(App.HttpClientHandler);
                    }

                    client.Timeout = TimeSpan.FromSeconds(10);
                    client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() { NoCache = true };
                }
                return client;
            }
        }

        public async Task<string> GetStringAsync(string url, bool isJson = true)
        {
            // HttpClient.GetStringAsync throws on a non-success status, and ConfigureAwait(false)
            // means the caller may resume off the UI thread.
            var result = await Client.GetStringAsync(new Uri(url)).ConfigureAwait(false);

            if (String.IsNullOrEmpty(result) || (isJson && !IsValidJson(result)))
            {
                return null;
            }

            return result;
        }

        public async Task<string> PostAsync(string url, string body, bool isJson = true, Dictionary<string, string> headers = null)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");

                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }

                // Unlike the GET path, a non-success status does not throw here; an error body
                // that passes the JSON check is returned just like a success.
                var response = await Client.SendAsync(request);
                var result = await response.Content.ReadAsStringAsync();

                if (String.IsNullOrEmpty(result) || (isJson && !IsValidJson(result)))
                {
                    return null;
                }

                return result;
            }
        }

        private static bool IsValidJson(string strInput)
        {
            strInput = strInput.Trim();

            // A bracket check rejects scalars before parsing: " [1,2] " is trimmed and parses, so
            // it returns true, while 42 returns false even though it is valid JSON.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]")))	//For array
            {
                try
                {
                    JToken token = JToken.Parse(strInput);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
