/*
 * Declares one async call that downloads the stories of a section given by name.
 */
using System.Threading.Tasks;

namespace SelraRa.Services.Api
{
    public interface IApiService
    {
        Task DownloadStories(string sectionName);
    }
}
