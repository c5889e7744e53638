/*
 * Declares async steps to suggest and perform an app update, plus a forced-update check returning
 * bool.
 */
using System.Threading.Tasks;

namespace SelraRa.Services.AppVersion
{
    public interface IAppVersionService
    {
        Task SuggestUpdate();
        Task UpdateApp();
        Task<bool> ForceUpdate();
    }
}
