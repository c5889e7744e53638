// Stand-in for Xamarin.Forms.Xaml: the attributes and extension points that the XAML files and the build step use.
using System;
using Xamarin.Forms;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XamlResourceIdAttribute : Attribute
    {
        public XamlResourceIdAttribute(string resourceId, string path, Type type) { ResourceId = resourceId; Path = path; Type = type; }
        public string ResourceId { get; }
        public string Path { get; }
        public Type Type { get; }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public sealed class RelativeSourceExtension : IMarkupExtension<RelativeBindingSource>
    {
        public RelativeBindingSourceMode Mode { get; set; }
        public Type AncestorType { get; set; }
        public int AncestorLevel { get; set; } = 1;

        public RelativeBindingSource ProvideValue(IServiceProvider serviceProvider)
        {
            var mode = Mode;
            if (AncestorType != null && mode != RelativeBindingSourceMode.FindAncestorBindingContext)
                mode = typeof(Element).IsAssignableFrom(AncestorType) ? RelativeBindingSourceMode.FindAncestor : RelativeBindingSourceMode.FindAncestorBindingContext;
            return new RelativeBindingSource(mode, AncestorType, AncestorLevel);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }

    public class OnPlatform<T>
    {
        public T Default { get; set; }
        public T Android { get; set; }
        public T iOS { get; set; }
        public System.Collections.Generic.IList<On> Platforms { get; } = new System.Collections.Generic.List<On>();
        /// <summary>
        /// This stub returns Android whenever it holds a non-default value and Default otherwise,
        /// ignoring iOS, Platforms and the running platform; Xamarin.Forms picks the value that
        /// matches Device.RuntimePlatform.
        /// </summary>
        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android != null && !Equals(onPlatform.Android, default(T)) ? onPlatform.Android : onPlatform.Default;
    }

    public class OnIdiom<T>
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }
        public T Default { get; set; }
        /// <summary>
        /// This stub returns Tablet on tablets and Phone on every other idiom; Xamarin.Forms also
        /// has separate Desktop, TV and Watch values.
        /// </summary>
        public static implicit operator T(OnIdiom<T> onIdiom) => Device.Idiom == TargetIdiom.Tablet ? onIdiom.Tablet : onIdiom.Phone;
    }

    [ContentProperty("Value")]
    public class On
    {
        public System.Collections.Generic.IList<string> Platform { get; set; }
        public object Value { get; set; }
    }
}
