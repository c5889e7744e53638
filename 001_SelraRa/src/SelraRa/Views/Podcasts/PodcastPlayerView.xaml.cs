/*
 * Compact podcast player view whose OpenFullPlayer command shows a full player popup over the
 * application's current main page.
 */
using SelraRa.ViewModels.Podcasts;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Podcasts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PodcastPlayerView : ContentView
    {
        public PodcastPlayerView()
        {
            InitializeComponent();
        }

        public ICommand OpenFullPlayer
        {
            get
            {
                // Each read of this property returns a new Command, and each execution pushes a
                // freshly created PodcastFullPlayerView popup.
                return new Command(async () => await Application.Current.MainPage.Navigation.PushPopupAsync(new PodcastFullPlayerView()));
            }
        }
    }
}
