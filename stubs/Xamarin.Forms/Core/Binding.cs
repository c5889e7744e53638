// Stand-in for Xamarin.Forms: bindings and value conversion, written from SelraRa's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding() { }

        /// <summary>
        /// Unlike Xamarin.Forms, whose constructor throws when the path is null or blank, this stub
        /// takes any path. Apply then reads a null, blank or "." path as the self path and binds
        /// the source object itself.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; } = SelfPath;
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string UpdateSourceEventName { get; set; }
    }

    public enum RelativeBindingSourceMode { TemplatedParent, Self, FindAncestor, FindAncestorBindingContext }

    public sealed class RelativeBindingSource
    {
        /// <summary>
        /// This stub does no argument check. Xamarin.Forms throws when a FindAncestor or
        /// FindAncestorBindingContext source has no ancestor type. Here such a source is accepted,
        /// finds nothing in ResolveSource, and the binding gets only its FallbackValue.
        /// </summary>
        public RelativeBindingSource(RelativeBindingSourceMode mode, Type ancestorType = null, int ancestorLevel = 1)
        {
            Mode = mode;
            AncestorType = ancestorType;
            AncestorLevel = ancestorLevel;
        }

        public RelativeBindingSourceMode Mode { get; }
        public Type AncestorType { get; }
        public int AncestorLevel { get; }
        public static RelativeBindingSource Self { get; } = new RelativeBindingSource(RelativeBindingSourceMode.Self);
    }

    /// <summary>A source the XAML loader can only resolve once the whole tree stands (x:Reference).</summary>
    internal interface IDeferredSource
    {
        object Resolve(BindableObject target);
    }

    /// <summary>One binding applied to one target property: follows the path both ways.</summary>
    internal sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly BindingBase binding;
        readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)> listeners = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object leafObject;
        string leafName;
        bool applying;
        bool detached;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        public BindingBase Binding => binding;

        public BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        public void Detach()
        {
            detached = true;
            Unsubscribe();
        }

        void Unsubscribe()
        {
            foreach (var (obj, handler) in listeners) obj.PropertyChanged -= handler;
            listeners.Clear();
        }

        object ResolveSource(out bool found)
        {
            found = true;
            var b = binding as Binding;
            var source = b?.Source;
            if (source is IDeferredSource deferred) return deferred.Resolve(target);
            if (source is RelativeBindingSource rel)
            {
                if (rel.Mode == RelativeBindingSourceMode.Self) return target;
                var level = 0;
                for (var e = (target as Element)?.Parent; e != null; e = e.Parent)
                {
                    if (rel.AncestorType == null) break;
                    // TemplatedParent is matched like FindAncestor here, by AncestorType along the
                    // parent chain. In Xamarin.Forms it resolves to the templated parent of a
                    // control template and needs no ancestor type, so in this stub a
                    // TemplatedParent source without a type never resolves.
                    if (rel.Mode == RelativeBindingSourceMode.FindAncestor || rel.Mode == RelativeBindingSourceMode.TemplatedParent)
                    {
                        if (rel.AncestorType.IsInstanceOfType(e) && ++level >= rel.AncestorLevel) return e;
                        if (rel.AncestorType.IsInterface || !typeof(Element).IsAssignableFrom(rel.AncestorType))
                            if (rel.AncestorType.IsInstanceOfType(e.BindingContext) && ++level >= rel.AncestorLevel) return e.BindingContext;
                    }
                    else if (rel.AncestorType.IsInstanceOfType(e.BindingContext) && ++level >= rel.AncestorLevel) return e.BindingContext;
                }
                found = false;
                return null;
            }
            if (source != null) return source;
            if (property == BindableObject.BindingContextProperty) return target.InheritedContext;
            return target.BindingContext;
        }

        public void Apply()
        {
            if (detached || applying) return;
            applying = true;
            try
            {
                Unsubscribe();
                leafObject = null;
                leafName = null;
                var current = ResolveSource(out var found);
                if (!found)
                {
                    if (binding.FallbackValue != null) Set(binding.FallbackValue);
                    return;
                }
                var path = (binding as Binding)?.Path ?? Xamarin.Forms.Binding.SelfPath;
                var parts = string.IsNullOrWhiteSpace(path) || path.Trim() == "." ? new string[0] : path.Trim().Split('.');
                var ok = true;
                for (int i = 0; i < parts.Length && current != null; i++)
                {
                    var name = parts[i].Trim();
                    if (current is INotifyPropertyChanged npc)
                    {
                        PropertyChangedEventHandler h = (s, e) =>
                        {
                            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName.StartsWith(name + "[")) Apply();
                        };
                        npc.PropertyChanged += h;
                        listeners.Add((npc, h));
                    }
                    if (i == parts.Length - 1)
                    {
                        leafObject = current;
                        leafName = name;
                    }
                    current = ReadMember(current, name, out ok);
                    if (!ok) break;
                }
                if (Mode == BindingMode.OneWayToSource) return;
                if (!ok)
                {
                    if (binding.FallbackValue != null) Set(binding.FallbackValue);
                    return;
                }
                var value = current;
                if (binding is Binding bb && bb.Converter != null)
                    value = bb.Converter.Convert(value, property.ReturnType, bb.ConverterParameter, CultureInfo.CurrentCulture);
                if (value == null && binding.TargetNullValue != null) value = binding.TargetNullValue;
                if (!string.IsNullOrEmpty(binding.StringFormat) && value != null) value = string.Format(binding.StringFormat, value);
                Set(value);
            }
            finally
            {
                applying = false;
            }
        }

        void Set(object value)
        {
            target.SetValueCore(property, value, BindableObject.Source.Binding, false);
        }

        internal static object ReadMember(object obj, string name, out bool ok)
        {
            ok = true;
            var index = name.IndexOf('[');
            if (index >= 0)
            {
                var key = name.Substring(index + 1).TrimEnd(']');
                if (index > 0) obj = ReadMember(obj, name.Substring(0, index), out ok);
                if (!ok || obj == null) return null;
                if (obj is IList list && int.TryParse(key, out var i)) return i < list.Count ? list[i] : null;
                if (obj is IDictionary dict) return dict.Contains(key) ? dict[key] : null;
                ok = false;
                return null;
            }
            var prop = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
                ?? obj.GetType().GetInterfaces().Select(t => t.GetProperty(name)).FirstOrDefault(p => p != null);
            if (prop != null && prop.GetIndexParameters().Length == 0) return prop.GetValue(obj);
            var field = obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) return field.GetValue(obj);
            ok = false;
            return null;
        }

        public void PushBack(object value)
        {
            if (applying || detached || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)) return;
            if (leafObject == null || leafName == null) return;
            if (binding is Binding bb && bb.Converter != null)
                value = bb.Converter.ConvertBack(value, typeof(object), bb.ConverterParameter, CultureInfo.CurrentCulture);
            applying = true;
            try
            {
                var prop = leafObject.GetType().GetProperty(leafName, BindingFlags.Public | BindingFlags.Instance);
                if (prop != null && prop.CanWrite) prop.SetValue(leafObject, TypeConversion.ConvertTo(value, prop.PropertyType));
            }
            finally
            {
                applying = false;
            }
        }
    }

    /// <summary>Turns XAML strings and bound values into the type a property wants.</summary>
    internal static class TypeConversion
    {
        public static object ConvertTo(object value, Type type)
        {
            if (type == null || type == typeof(object)) return value;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string s)
            {
                var converter = GetConverter(underlying);
                if (converter != null) return converter.ConvertFromInvariantString(s);
                if (underlying.IsEnum) return Enum.Parse(underlying, s.Trim(), true);
                if (underlying == typeof(Type)) return Type.GetType(s);
            }
            if (type == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            var implicitOp = FindImplicit(underlying, value.GetType(), underlying) ?? FindImplicit(value.GetType(), value.GetType(), underlying);
            if (implicitOp != null) return implicitOp.Invoke(null, new[] { value });
            if (underlying.IsEnum && value is IConvertible) return Enum.ToObject(underlying, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
            {
                try { return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture); }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return value;
        }

        static MethodInfo FindImplicit(Type owner, Type from, Type to)
        {
            return owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }

        static readonly Dictionary<Type, TypeConverter> converters = new Dictionary<Type, TypeConverter>();

        internal static TypeConverter GetConverter(Type type)
        {
            lock (converters)
            {
                if (converters.TryGetValue(type, out var c)) return c;
                var attr = type.GetCustomAttribute<TypeConverterAttribute>();
                if (attr != null) c = (TypeConverter)Activator.CreateInstance(attr.ConverterType);
                else if (type == typeof(double) || type == typeof(float) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(bool) || type == typeof(decimal))
                    c = new PrimitiveConverter(type);
                converters[type] = c;
                return c;
            }
        }

        sealed class PrimitiveConverter : TypeConverter
        {
            readonly Type type;
            public PrimitiveConverter(Type type) { this.type = type; }
            public override object ConvertFromInvariantString(string value) => System.Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
        }
    }

    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
        public virtual string ConvertToInvariantString(object value) => value?.ToString();
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Interface)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) { ConverterType = type; }
        public Type ConverterType { get; }
    }
}
