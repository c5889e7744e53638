/*
 * Pops modal pages one at a time, awaiting each, until the modal stack is empty. With an empty
 * stack it returns at once.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Framework.Extensions
{
    public static class NavigationExtensions
    {
        public static async Task PopModalToRoot(this INavigation navigation)
        {
            while (navigation.ModalStack.Count > 0)
            {
                await navigation.PopModalAsync();
            }
        }
    }
}
