/*
 * Scales three elements, Pulse1 to Pulse3, in looping one-second pulses while IsRunning is true.
 * The constructor builds one composite Animation per element, splitting each cycle into segments
 * with staggered scale ranges so the three pulse out of phase. When IsRunning turns true, all
 * three are committed under distinct names on this view. Each repeat callback re-reads IsRunning,
 * so setting it false ends the loops after the current cycle.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Framework.Controls.MusicPulseIndicator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MusicPulseIndicatorControl : ContentView
    {
        /// <summary>
        /// Kept in Pulse1, Pulse2, Pulse3 order, since OnPropertyChanged indexes them by position.
        /// </summary>
        private List<Animation> animations;

        public static BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(MusicPulseIndicatorControl), default(bool));

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public MusicPulseIndicatorControl()
        {
            InitializeComponent();

            animations = new List<Animation>();

            Animation animator1 = new Animation();
            animator1.Add(0, 0.5, new Animation(v => Pulse1.Scale = v, 1, 2));
            animator1.Add(0.5, 1, new Animation(v => Pulse1.Scale = v, 2, 1));
            animations.Add(animator1);

            Animation animator2 = new Animation();
            // Starting Pulse2 at 1.5 offsets it a quarter cycle: at fraction 0.25, Pulse1 is at
            // 1.5 while Pulse2 is at 1.
            animator2.Add(0, 0.25, new Animation(v => Pulse2.Scale = v, 1.5, 1));
            animator2.Add(0.25, 0.75, new Animation(v => Pulse2.Scale = v, 1, 2));
            animator2.Add(0.75, 1, new Animation(v => Pulse2.Scale = v, 2, 1.5));
            animations.Add(animator2);

            Animation animator3 = new Animation();
            // Mirrors Pulse1, so Pulse3 is at 2 whenever Pulse1 is at 1.
            animator3.Add(0, 0.5, new Animation(v => Pulse3.Scale = v, 2, 1));
            animator3.Add(0.5, 1, new Animation(v => Pulse3.Scale = v, 1, 2));
            animations.Add(animator3);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == MusicPulseIndicatorControl.IsRunningProperty.PropertyName)
                if (IsRunning)
                {
                    // Advances every 16 ms over 1000 ms; the finish callback resets the scale to
                    // the value this animation starts from.
                    animations[0].Commit(
                        this,
                        "PulseAnimation1",
                        16,
                        1000,
                        Easing.Linear,
                        (v, k) => Pulse1.Scale = 1,
                        () => IsRunning);

                    animations[1].Commit(
                            this,
                            "PulseAnimation2",
                            16,
                            1000,
                            Easing.Linear,
                            (v, k) => Pulse2.Scale = 1.5,
                        () => IsRunning);

                    animations[2].Commit(
                        this,
                        "PulseAnimation3",
                        16,
                        1000,
                        Easing.Linear,
                        (v, k) => Pulse3.Scale = 2,
                        () => IsRunning);
                }
        }
    }
}
