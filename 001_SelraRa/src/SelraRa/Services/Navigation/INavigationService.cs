/*
 * Declares async navigation to a section by name, on an optional INavigation, or by URL,
 * optionally as initial.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.Navigation
{
    public interface INavigationService
    {
        Task GoToSectionByName(string name, INavigation navigation = null);
        Task GoToSectionByUrl(string url, bool setAsInitial = false);
    }
}
