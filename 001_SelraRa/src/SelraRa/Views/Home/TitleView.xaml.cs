/*
 * Header content view exposing a command that pushes a new settings page onto the application's
 * main navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelraRa.Views.Settings;

namespace SelraRa.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleView : ContentView
    {
        /// <summary>
        /// Each read builds a fresh Command, and running it starts PushAsync without awaiting the
        /// returned task.
        /// </summary>
        public System.Windows.Input.ICommand OpenSettings => new Command(() =>
            Application.Current.MainPage.Navigation.PushAsync(new SettingsPage()));

        public TitleView()
        {
            InitializeComponent();
        }
    }
}
