using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelraRa.Views.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>Part 2: every page, view and template of the app opens with its XAML, resources and named elements.</summary>
    [Collection("app")]
    public class ViewsTests
    {
        readonly AppFixture fixture;

        public ViewsTests(AppFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void EveryPageViewAndTemplateOpensWithItsNamedElements()
        {
            fixture.Device.Ui.Invoke(OpenEveryView);
            fixture.Device.Settle();
            Assert.Empty(fixture.Device.Crashes);
        }

        void OpenEveryView()
        {
            Assert.IsType<MainNavigationPage>(Application.Current.MainPage);

            var assembly = typeof(App).Assembly;
            var xamlTypes = assembly.GetCustomAttributes<XamlResourceIdAttribute>().Select(a => a.Type);
            var codeBuilt = assembly.GetTypes().Where(t => typeof(Element).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("SelraRa.Views")
                && t.GetMethod("InitializeComponent", BindingFlags.NonPublic | BindingFlags.Instance) != null);
            var types = xamlTypes.Concat(codeBuilt).Where(t => t != typeof(App) && !t.IsAbstract).Distinct().OrderBy(t => t.FullName).ToList();
            Assert.True(types.Count >= 60, $"only {types.Count} view classes found");

            foreach (var type in types)
            {
                object view;
                try
                {
                    var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                    view = ctor.Invoke(ctor.GetParameters().Select(p => SampleArgument(p.ParameterType)).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    throw new Exception($"{type.FullName} failed to open", e.InnerException);
                }
                foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.DeclaringType == type))
                    if (IsGeneratedName(type, field.Name))
                        Assert.True(field.GetValue(view) != null, $"{type.Name}.{field.Name} is not resolved");
            }
        }

        static bool IsGeneratedName(Type type, string name)
        {
            var attr = type.Assembly.GetCustomAttributes<XamlResourceIdAttribute>().FirstOrDefault(a => a.Type == type);
            if (attr == null) return false;
            using var stream = type.Assembly.GetManifestResourceStream(attr.ResourceId);
            using var reader = new System.IO.StreamReader(stream);
            return reader.ReadToEnd().Contains($"x:Name=\"{name}\"");
        }

        static object SampleArgument(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (typeof(Delegate).IsAssignableFrom(type)) return null;
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                list.Add(SampleArgument(type.GetGenericArguments()[0]));
                return list;
            }
            var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            return ctor?.Invoke(ctor.GetParameters().Select(p => SampleArgument(p.ParameterType)).ToArray());
        }
    }
}
