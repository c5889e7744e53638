// Stand-in for Xamarin.Forms: bindable objects and properties, written from SelraRa's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        internal bool IsAttached { get; private set; }
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        internal ValidateValueDelegate ValidateValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        public static readonly object UnsetValue = new object();

        static readonly Dictionary<Type, List<BindableProperty>> registry = new Dictionary<Type, List<BindableProperty>>();

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return Make(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true);
        }

        public static BindableProperty Create<TDeclarer, TPropertyType>(Expression<Func<TDeclarer, TPropertyType>> getter, TPropertyType defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay) where TDeclarer : BindableObject
        {
            var name = ((MemberExpression)getter.Body).Member.Name;
            return Create(name, typeof(TPropertyType), typeof(TDeclarer), defaultValue, defaultBindingMode);
        }

        static BindableProperty Make(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode mode,
            ValidateValueDelegate validate, BindingPropertyChangedDelegate changed, BindingPropertyChangingDelegate changing,
            CoerceValueDelegate coerce, CreateDefaultValueDelegate creator, bool attached)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            var p = new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode, ValidateValue = validate, PropertyChanged = changed,
                PropertyChanging = changing, CoerceValue = coerce, DefaultValueCreator = creator, IsAttached = attached
            };
            lock (registry)
            {
                if (!registry.TryGetValue(declaringType, out var list)) registry[declaringType] = list = new List<BindableProperty>();
                list.Add(p);
            }
            return p;
        }

        /// <summary>Finds the property named <paramref name="name"/> declared on <paramref name="type"/> or its bases (the XAML loader's lookup).</summary>
        internal static BindableProperty Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
                if (f != null && f.GetValue(null) is BindableProperty bp) return bp;
            }
            return null;
        }

        public override string ToString() => DeclaringType?.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null, propertyChanged: (b, o, n) => b.OnBindingContextChangedInternal());

        internal enum Source { Default, Inherited, Style, Trigger, Binding, Local }

        internal sealed class Slot
        {
            public object Value;
            public Source Source;
            public BindingExpression Binding;
            public string DynamicKey;
            public List<(object owner, object value)> TriggerValues;
            public object BaseValue;
            public Source BaseSource;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        internal Slot GetSlot(BindableProperty property, bool create)
        {
            if (!slots.TryGetValue(property, out var slot) && create)
            {
                slot = new Slot { Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue, Source = Source.Default };
                slots[property] = slot;
            }
            return slot;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (slots.TryGetValue(property, out var slot)) return slot.Value;
            if (property.DefaultValueCreator != null) return GetSlot(property, true).Value;
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property) => slots.TryGetValue(property, out var s) && s.Source != Source.Default;

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, Source.Local, true);

        /// <summary>As Forms' SetValueFromRenderer: a value the platform control reports; the property's binding stays.</summary>
        public void SetValueFromRenderer(BindableProperty property, object value) => SetValueCore(property, value, Source.Local, true, true);

        /// <summary>
        /// Drops the whole slot, binding and trigger values included, and raises no
        /// PropertyChanging; Forms' ClearValue keeps the binding, resets only the value to the
        /// default and raises changing before changed.
        /// </summary>
        public void ClearValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot == null) return;
            var old = slot.Value;
            slot.Binding?.Detach();
            slots.Remove(property);
            var now = GetValue(property);
            if (!Equals(old, now)) RaiseChanged(property, old, now);
        }

        internal void SetValueCore(BindableProperty property, object value, Source source, bool fromUser, bool keepBinding = false)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            value = TypeConversion.ConvertTo(value, property.ReturnType);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            var slot = GetSlot(property, true);
            // a value set by a style or inherited never covers one set in code, XAML or a binding
            if ((source == Source.Style || source == Source.Inherited) && slot.Source >= Source.Binding) return;
            if (source == Source.Local && slot.Binding != null && fromUser && !keepBinding && slot.Binding.Mode != BindingMode.TwoWay && slot.Binding.Mode != BindingMode.OneWayToSource)
            {
                slot.Binding.Detach();
                slot.Binding = null;
            }
            var old = slot.Value;
            var changed = !Equals(old, value);
            if (changed) property.PropertyChanging?.Invoke(this, old, value);
            if (changed) OnPropertyChanging(property.PropertyName);
            slot.Value = value;
            if (source != Source.Trigger) slot.Source = source;
            if (changed) RaiseChanged(property, old, value, fromUser && source != Source.Binding ? slot.Binding : null);
        }

        /// <summary>As Forms does: PropertyChanged first (a two-way binding updates its source then), the property's own callback after.</summary>
        void RaiseChanged(BindableProperty property, object old, object value, BindingExpression pushBack = null)
        {
            OnPropertyChanged(property.PropertyName);
            pushBack?.PushBack(value);
            property.PropertyChanged?.Invoke(this, old, value);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var slot = GetSlot(targetProperty, true);
            slot.Binding?.Detach();
            slot.Binding = new BindingExpression(this, targetProperty, binding);
            slot.Source = Source.Binding;
            slot.Binding.Apply();
        }

        public void SetBinding(BindableProperty targetProperty, string path) => SetBinding(targetProperty, new Binding(path));

        public void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            slot.Binding.Detach();
            slot.Binding = null;
        }

        internal IEnumerable<KeyValuePair<BindableProperty, Slot>> Slots => slots;

        /// <summary>Puts a trigger's value over the property's own value, which comes back when the trigger ends.</summary>
        internal void PushTriggerValue(BindableProperty property, object owner, object value)
        {
            var slot = GetSlot(property, true);
            if (slot.TriggerValues == null || slot.TriggerValues.Count == 0)
            {
                slot.TriggerValues ??= new List<(object, object)>();
                slot.BaseValue = slot.Value;
                slot.BaseSource = slot.Source;
            }
            slot.TriggerValues.RemoveAll(t => t.owner == owner);
            slot.TriggerValues.Add((owner, TypeConversion.ConvertTo(value, property.ReturnType)));
            SetValueCore(property, slot.TriggerValues[slot.TriggerValues.Count - 1].value, Source.Trigger, false);
        }

        internal void PopTriggerValue(BindableProperty property, object owner)
        {
            var slot = GetSlot(property, false);
            if (slot?.TriggerValues == null || slot.TriggerValues.RemoveAll(t => t.owner == owner) == 0) return;
            if (slot.TriggerValues.Count > 0)
            {
                SetValueCore(property, slot.TriggerValues[slot.TriggerValues.Count - 1].value, Source.Trigger, false);
                return;
            }
            SetValueCore(property, slot.BaseValue, Source.Trigger, false);
            slot.Source = slot.BaseSource;
        }

        internal void SetStyleValue(BindableProperty property, object value)
        {
            if (value is BindingBase b) { if (!IsSet(property)) { SetBinding(property, b); GetSlot(property, true).Source = Source.Style; } return; }
            if (value is IDynamicValue dyn) { dyn.Apply(this, property, Source.Style); return; }
            SetValueCore(property, value, Source.Style, false);
        }

        internal object InheritedContext;

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable.InheritedContext = value;
            var slot = bindable.GetSlot(BindingContextProperty, true);
            if (slot.Binding != null) slot.Binding.Apply();
            else if (slot.Source <= Source.Inherited) bindable.SetValueCore(BindingContextProperty, value, Source.Inherited, false);
        }

        void OnBindingContextChangedInternal()
        {
            foreach (var pair in new List<KeyValuePair<BindableProperty, Slot>>(slots))
                if (pair.Key != BindingContextProperty && pair.Value.Binding != null) pair.Value.Binding.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    internal interface IDynamicValue
    {
        void Apply(BindableObject target, BindableProperty property, BindableObject.Source source);
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }

        /// <summary>
        /// Sets the colour once for the theme current now, so a later theme change leaves it as it
        /// is; Forms sets an AppThemeBinding that follows the requested theme.
        /// </summary>
        public static void SetAppThemeColor(this BindableObject self, BindableProperty targetProperty, Color light, Color dark)
        {
            self.SetValue(targetProperty, Application.Current?.RequestedTheme == OSAppTheme.Dark ? dark : light);
        }

        /// <summary>
        /// Picks a value once, as SetAppThemeColor does here, and does not follow later theme
        /// changes as Forms' theme binding does.
        /// </summary>
        public static void SetOnAppTheme<T>(this BindableObject self, BindableProperty targetProperty, T light, T dark)
        {
            self.SetValue(targetProperty, Application.Current?.RequestedTheme == OSAppTheme.Dark ? dark : light);
        }
    }
}

