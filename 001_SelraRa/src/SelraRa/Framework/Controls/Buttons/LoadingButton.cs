/*
 * Wraps a Button and an ActivityIndicator in one Grid and mirrors its own bindable properties onto
 * them. Each propertyChanged callback copies the new value straight to the inner control, so the
 * inner controls change only when a value is set. Because that callback does not fire for the
 * initial default, the inner controls keep their own defaults until then. IsRunning swaps the two
 * controls: while it is true the button is disabled and blank and the spinner shows, and when it
 * turns false the button text comes back from ButtonText.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.Buttons
{
    public class LoadingButton : ContentView
    {
        /// <summary>
        /// Both are created in the constructor and never replaced. The static callbacks reach them
        /// through the cast sender, which can only exist once the constructor has run.
        /// </summary>
        private readonly Button button;
        private readonly ActivityIndicator indicator;

        /// <summary>
        /// The callback writes Text directly. updateRunning also writes it, blanking it while
        /// running and copying ButtonText back afterwards.
        /// </summary>
        public static readonly BindableProperty ButtonTextProperty =
            BindableProperty.Create("ButtonText", typeof(string), typeof(LoadingButton), null,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.Text = (string)n);

        public static readonly BindableProperty ButtonTextColorProperty =
            BindableProperty.Create("ButtonTextColor", typeof(Color), typeof(LoadingButton), Color.Default,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.TextColor = (Color)n);

        public static readonly BindableProperty ButtonBackgroundColorProperty =
            BindableProperty.Create("ButtonBackgroundColor", typeof(Color), typeof(LoadingButton), Color.Default,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.BackgroundColor = (Color)n);

        public static readonly BindableProperty ButtonBorderColorProperty =
            BindableProperty.Create("ButtonBorderColor", typeof(Color), typeof(LoadingButton), Color.Default,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.BorderColor = (Color)n);

        /// <summary>
        /// The default -1 is never copied to the button, because propertyChanged does not fire for
        /// the initial default value.
        /// </summary>
        public static readonly BindableProperty ButtonBorderWidthProperty =
            BindableProperty.Create("ButtonBorderWidth", typeof(double), typeof(LoadingButton), -1d,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.BorderWidth = (double)n);

        public static readonly BindableProperty IndicatorColorProperty =
            BindableProperty.Create("IndicatorColor", typeof(Color), typeof(LoadingButton), Color.Default,
            propertyChanged: (b, o, n) => ((LoadingButton)b).indicator.Color = (Color)n);

        /// <summary>
        /// This callback ignores the old and new values. updateRunning reads IsRunning again and
        /// updates all four inner settings together.
        /// </summary>
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create("IsRunning", typeof(bool), typeof(LoadingButton), false,
            propertyChanged: (b, o, n) => ((LoadingButton)b).updateRunning());

        /// <summary>
        /// Taps reach the command only through the inner button; LoadingButton exposes no Clicked
        /// event of its own.
        /// </summary>
        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create("ClickedCommand", typeof(ICommand), typeof(LoadingButton), null,
            propertyChanged: (b, o, n) => ((LoadingButton)b).button.Command = (ICommand)n);

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public Color ButtonTextColor
        {
            get { return (Color)GetValue(ButtonTextColorProperty); }
            set { SetValue(ButtonTextColorProperty, value); }
        }

        public Color ButtonBackgroundColor
        {
            get { return (Color)GetValue(ButtonBackgroundColorProperty); }
            set { SetValue(ButtonBackgroundColorProperty, value); }
        }

        public Color ButtonBorderColor
        {
            get { return (Color)GetValue(ButtonBorderColorProperty); }
            set { SetValue(ButtonBorderColorProperty, value); }
        }

        public double ButtonBorderWidth
        {
            get { return (double)GetValue(ButtonBorderWidthProperty); }
            set { SetValue(ButtonBorderWidthProperty, value); }
        }

        public Color IndicatorColor
        {
            get { return (Color)GetValue(IndicatorColorProperty); }
            set { SetValue(IndicatorColorProperty, value); }
        }

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public ICommand ClickedCommand
        {
            get { return (ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }

        public LoadingButton()
        {
            button = new Button();
            // Both children are added without a row or column, so they share the grid's single
            // cell and the indicator lies on top of the button.
            indicator = new ActivityIndicator { IsVisible = false, HeightRequest = 30, WidthRequest = 30 };
            Content = new Grid { Children = { button, indicator } };
        }

        /// <summary>
        /// Example: with ButtonText "Save" and IsRunning true, the button is disabled with empty
        /// text and the spinner is visible and animating. With IsRunning false, the button is
        /// enabled, its text is "Save" and the spinner is hidden.
        /// </summary>
        private void updateRunning()
        {
            button.IsEnabled = !IsRunning;
            button.Text = IsRunning ? string.Empty : ButtonText;
            indicator.IsRunning = IsRunning;
            indicator.IsVisible = IsRunning;
        }
    }
}
