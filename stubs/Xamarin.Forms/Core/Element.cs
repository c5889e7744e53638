// Stand-in for Xamarin.Forms: the element tree, resources, styles and triggers, written from SelraRa's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;
        /// <summary>
        /// A name that is already registered is silently overwritten in this stub, unlike
        /// Xamarin.Forms, which throws an ArgumentException when a name is registered twice in one
        /// scope.
        /// </summary>
        public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;
        public void UnregisterName(string name) => names.Remove(name);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }

    public abstract class Element : BindableObject
    {
        Element parent;
        internal readonly List<Element> InternalChildren = new List<Element>();

        public string StyleId { get; set; }
        public string ClassId { get; set; }
        public string AutomationId { get; set; }
        public Guid Id { get; } = Guid.NewGuid();

        public event EventHandler ParentChanged;
        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                parent?.InternalChildren.Remove(this);
                parent = value;
                if (value != null && !value.InternalChildren.Contains(this)) value.InternalChildren.Add(this);
                if (value != null) SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                ParentChanged?.Invoke(this, EventArgs.Empty);
                OnAncestorChanged();
            }
        }

        public IEnumerable<Element> LogicalChildren => InternalChildren.ToList();

        /// <summary>The stand-in's walk of the tree: every element below this one that is its logical child.</summary>
        public IEnumerable<Element> Descendants()
        {
            foreach (var child in InternalChildren.ToList())
            {
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }

        protected virtual void OnParentSet() { }

        internal virtual void OnAncestorChanged()
        {
            foreach (var pair in Slots.ToList())
            {
                if (pair.Value.Binding?.Binding is Binding b && (b.Source is RelativeBindingSource || b.Source is IDeferredSource)) pair.Value.Binding.Apply();
                if (pair.Value.DynamicKey != null) ApplyDynamicResource(pair.Key, pair.Value.DynamicKey);
            }
            ApplyImplicitStyle();
            foreach (var child in InternalChildren.ToList()) child.OnAncestorChanged();
        }

        internal virtual void ApplyImplicitStyle() { }

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (child.Parent == this) child.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
        }

        internal void AddLogicalChild(Element child) { if (child != null) OnChildAdded(child); }
        internal void RemoveLogicalChild(Element child) { if (child != null) OnChildRemoved(child, InternalChildren.IndexOf(child)); }

        internal void ReplaceLogicalChild(Element oldChild, Element newChild)
        {
            RemoveLogicalChild(oldChild);
            AddLogicalChild(newChild);
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in InternalChildren.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            return null;
        }

        internal virtual ResourceDictionary OwnResources => null;

        internal bool TryGetResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var res = e.OwnResources;
                if (res != null && res.TryGetValue(key, out value)) return true;
            }
            var app = Application.Current;
            if (app != null && app.Resources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            GetSlot(property, true).DynamicKey = key;
            ApplyDynamicResource(property, key);
        }

        void ApplyDynamicResource(BindableProperty property, string key)
        {
            if (TryGetResource(key, out var value)) SetValue(property, value);
        }

        protected virtual void OnPropertyChanged(string propertyName, bool unused) { }

        internal IEnumerable<Element> Ancestors()
        {
            for (var e = Parent; e != null; e = e.Parent) yield return e;
        }

        public Element RealParent => Parent;
    }

    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element; }
        public Element Element { get; }
    }

    public abstract class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).OnStyleChanged((Style)o, (Style)n));

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        public IList<string> StyleClass { get; set; }

        Style implicitStyle;

        void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            oldStyle?.Unapply(this);
            if (newStyle != null)
            {
                implicitStyle?.Unapply(this);
                implicitStyle = null;
                newStyle.Apply(this);
            }
        }

        internal override void ApplyImplicitStyle()
        {
            if (Style != null || implicitStyle != null) return;
            for (var t = GetType(); t != null && t != typeof(Element); t = t.BaseType)
            {
                if (TryGetResource(t.FullName, out var found) && found is Style s && (t == GetType() || s.ApplyToDerivedTypes))
                {
                    implicitStyle = s;
                    s.Apply(this);
                    return;
                }
            }
        }

        NavigationProxy navigation;

        /// <summary>As in Forms: one object from the element's making, which goes to the stack the element stands in when it is used.</summary>
        public INavigation Navigation => navigation ??= new NavigationProxy(this);

        internal INavigation CurrentNavigation
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Page page && page.NavigationProxy != null) return page.NavigationProxy;
                return Application.Current?.Navigation;
            }
        }
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement), null);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty TriggersProperty = BindableProperty.Create("Triggers", typeof(IList<TriggerBase>), typeof(VisualElement), null);

        ResourceDictionary resources;
        TriggerCollection triggers;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;
        public double X { get; private set; }
        public double Y { get; private set; }
        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public bool IsFocused { get; private set; }
        public IVisual Visual { get; set; }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;

        public ResourceDictionary Resources
        {
            get => resources ??= new ResourceDictionary();
            set { resources = value; OnAncestorChanged(); }
        }

        internal override ResourceDictionary OwnResources => resources;

        public IList<TriggerBase> Triggers => triggers ??= new TriggerCollection(this);

        public IList<Behavior> Behaviors => behaviors ??= new AttachedCollection<Behavior>(this);
        AttachedCollection<Behavior> behaviors;

        /// <summary>
        /// Focus always succeeds here: it sets IsFocused and raises Focused at once. In
        /// Xamarin.Forms the request goes through the platform renderer, so it can return false
        /// when no renderer handles it.
        /// </summary>
        public bool Focus()
        {
            IsFocused = true;
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            IsFocused = false;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        /// <summary>
        /// Measure does no measuring of content in this stub. It only hands back WidthRequest and
        /// HeightRequest, so an element with no requests set reports a size of -1 by -1.
        /// Xamarin.Forms instead runs its layout measurement to find the size.
        /// </summary>
        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None) => new SizeRequest(new Size(WidthRequest, HeightRequest));

        internal void Arrange(Rectangle bounds)
        {
            X = bounds.X; Y = bounds.Y; Width = bounds.Width; Height = bounds.Height;
            OnSizeAllocated(Width, Height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSizeAllocated(double width, double height) { }

        /// <summary>
        /// Both batch methods have empty bodies in this stub, so nothing is counted or deferred. In
        /// Xamarin.Forms, BatchCommit ends a batch and lets any deferred layout run.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public interface IVisual { }

    public class View : VisualElement, IViewController
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        GestureCollection gestures;

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers => gestures ??= new GestureCollection(this);

        sealed class GestureCollection : ObservableCollection<IGestureRecognizer>
        {
            readonly View owner;
            public GestureCollection(View owner) { this.owner = owner; }
            protected override void InsertItem(int index, IGestureRecognizer item)
            {
                base.InsertItem(index, item);
                if (item is Element e) owner.AddLogicalChild(e);
            }
            protected override void RemoveItem(int index)
            {
                if (this[index] is Element e) owner.RemoveLogicalChild(e);
                base.RemoveItem(index);
            }
        }
    }

    public interface IViewController { }

    /// <summary>A list whose items are attached to (and detached from) the element that owns it.</summary>
    internal class AttachedCollection<T> : ObservableCollection<T>
    {
        protected readonly BindableObject Owner;
        public AttachedCollection(BindableObject owner) { Owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); (item as IAttachable)?.AttachTo(Owner); }
        protected override void RemoveItem(int index) { (this[index] as IAttachable)?.DetachFrom(Owner); base.RemoveItem(index); }
    }

    internal interface IAttachable
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    sealed class TriggerCollection : AttachedCollection<TriggerBase>
    {
        public TriggerCollection(BindableObject owner) : base(owner) { }
    }

    public abstract class Behavior : BindableObject, IAttachable
    {
        protected Behavior() { }
        /// <summary>
        /// AssociatedType is fixed to BindableObject here, even for Behavior&lt;T&gt;, and nothing
        /// checks the target before attaching. A wrong target type only fails at the (T) cast in
        /// Behavior&lt;T&gt;. Xamarin.Forms uses T as the associated type and rejects a mismatched
        /// target with its own exception.
        /// </summary>
        internal Type AssociatedType => typeof(BindableObject);
        void IAttachable.AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
        void IAttachable.DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        readonly List<BindableObject> targets = new List<BindableObject>();

        public Style(Type targetType) { TargetType = targetType; }

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
        public IList<Behavior> Behaviors { get; } = new List<Behavior>();

        /// <summary>
        /// Apply attaches the style's triggers but never attaches the style's Behaviors in this
        /// stub, unlike Xamarin.Forms, where applying a style also attaches its behaviors.
        /// </summary>
        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            foreach (var setter in Setters) setter.ApplyStyle(target);
            foreach (var trigger in Triggers) ((IAttachable)trigger).AttachTo(target);
            targets.Add(target);
        }

        /// <summary>
        /// Unapply only detaches triggers and forgets the target in this stub. Values set by the
        /// Setters stay on the target, and BasedOn is not unapplied. Xamarin.Forms also removes the
        /// setter values and unapplies the base style.
        /// </summary>
        internal void Unapply(BindableObject target)
        {
            foreach (var trigger in Triggers) ((IAttachable)trigger).DetachFrom(target);
            targets.Remove(target);
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal void ApplyStyle(BindableObject target)
        {
            if (Property != null) target.SetStyleValue(Property, Value);
        }

        internal void ApplyTrigger(BindableObject target)
        {
            if (Property == null) return;
            if (Value is BindingBase binding) target.SetBinding(Property, binding);
            else target.PushTriggerValue(Property, this, Value);
        }

        internal void UnapplyTrigger(BindableObject target)
        {
            if (Property == null) return;
            if (Value is BindingBase) target.ClearValue(Property);
            else target.PopTriggerValue(Property, this);
        }
    }

    [ContentProperty("Setters")]
    public abstract class TriggerBase : BindableObject, IAttachable
    {
        readonly Dictionary<BindableObject, bool> active = new Dictionary<BindableObject, bool>();

        protected TriggerBase(Type targetType) { TargetType = targetType; }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerAction> EnterActions { get; } = new List<TriggerAction>();
        public IList<TriggerAction> ExitActions { get; } = new List<TriggerAction>();
        public bool IsSealed { get; set; }

        void IAttachable.AttachTo(BindableObject bindable)
        {
            active[bindable] = false;
            OnAttached(bindable);
            Evaluate(bindable);
        }

        void IAttachable.DetachFrom(BindableObject bindable)
        {
            if (active.TryGetValue(bindable, out var on) && on) foreach (var s in Setters.Reverse()) s.UnapplyTrigger(bindable);
            active.Remove(bindable);
            OnDetached(bindable);
        }

        internal abstract void OnAttached(BindableObject bindable);
        internal abstract void OnDetached(BindableObject bindable);
        internal abstract bool Matches(BindableObject bindable);

        internal void Evaluate(BindableObject bindable)
        {
            if (!active.TryGetValue(bindable, out var on)) return;
            var now = Matches(bindable);
            if (now == on) return;
            active[bindable] = now;
            if (now) foreach (var s in Setters) s.ApplyTrigger(bindable);
            else foreach (var s in Setters.Reverse()) s.UnapplyTrigger(bindable);
        }

        internal static bool ValueEquals(object actual, object expected)
        {
            if (Equals(actual, expected)) return true;
            if (actual == null || expected == null) return false;
            try { return Equals(actual, TypeConversion.ConvertTo(expected, actual.GetType())); }
            catch { return string.Equals(actual.ToString(), expected.ToString(), StringComparison.OrdinalIgnoreCase); }
        }
    }

    public abstract class TriggerAction
    {
        protected internal abstract void Invoke(object sender);
    }

    public sealed class Trigger : TriggerBase
    {
        public Trigger(Type targetType) : base(targetType) { }

        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal override void OnAttached(BindableObject bindable) => bindable.PropertyChanged += Changed;
        internal override void OnDetached(BindableObject bindable) => bindable.PropertyChanged -= Changed;
        void Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Property != null && e.PropertyName == Property.PropertyName) Evaluate((BindableObject)sender);
        }
        internal override bool Matches(BindableObject bindable) => Property != null && ValueEquals(bindable.GetValue(Property), Value);
    }

    public sealed class DataTrigger : TriggerBase
    {
        readonly BindableProperty watched;

        public DataTrigger(Type targetType) : base(targetType)
        {
            watched = BindableProperty.CreateAttached("DataTriggerValue", typeof(object), typeof(DataTrigger), null,
                propertyChanged: (b, o, n) => Evaluate(b));
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void OnAttached(BindableObject bindable) { if (Binding != null) bindable.SetBinding(watched, Binding); }
        internal override void OnDetached(BindableObject bindable) => bindable.RemoveBinding(watched);
        internal override bool Matches(BindableObject bindable) => ValueEquals(bindable.GetValue(watched), Value);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
