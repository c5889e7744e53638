/*
 * Declares async GET and POST calls returning strings; isJson defaults to true and POST accepts
 * optional headers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.Rest
{
    public interface IRestService
    {
        Task<string> GetStringAsync(string url, bool isJson = true);
        Task<string> PostAsync(string url, string body, bool isJson = true, Dictionary<string, string> headers = null);
    }
}
