/*
 * Commands a view binds to for its login and subscribe buttons.
 */
using System.Windows.Input;

namespace SelraRa.ViewModels.Subscriptions
{
    public interface ISubscriptionClickedViewModel
    {
        ICommand LoginClicked { get; }
        ICommand SubscribeClicked { get; }
    }
}
