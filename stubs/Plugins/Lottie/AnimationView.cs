// Stand-in for Lottie.Forms: an animation view keeps its properties; nothing is played.
using Xamarin.Forms;

namespace Lottie.Forms
{
    /// <summary>
    /// Lottie.Forms animation view that only stores Animation, IsAnimating and RepeatMode and plays
    /// nothing, unlike Lottie's view, which renders and runs the animation.
    /// </summary>
    public enum RepeatMode { Restart, Reverse, Infinite }

    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(object), typeof(AnimationView), null);
        public static readonly BindableProperty IsAnimatingProperty = BindableProperty.Create(nameof(IsAnimating), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView), RepeatMode.Restart);

        public object Animation { get => GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool IsAnimating { get => (bool)GetValue(IsAnimatingProperty); set => SetValue(IsAnimatingProperty, value); }
        public RepeatMode RepeatMode { get => (RepeatMode)GetValue(RepeatModeProperty); set => SetValue(RepeatModeProperty, value); }
    }
}
