/*
 * Declares app-link handling built on AppLinkEntry: register one, register and save to a database
 * with a parent title, make one inactive, unregister one, or unregister all asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.AppLinks
{
    public interface IAppLinksService
    {
        AppLinkEntry RegisterAppLink(string url, string title, string description);
        Task RegisterAppLinkAndSaveInDb(string url, string title, string parentTitle);
        void MakeAppLinkInactive(AppLinkEntry appLink);
        void UnregisterAppLink(AppLinkEntry appLink);
        Task UnregisterAllAppLinks();
    }
}
