// Stand-in for Xamarin.Forms: layouts (children and attached properties only; nothing is measured or drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }

        public event EventHandler LayoutChanged;

        /// <summary>
        /// Empty here, so the order of Children never changes; in Xamarin.Forms RaiseChild moves
        /// the view to the top of the z-order and LowerChild moves it to the bottom.
        /// </summary>
        public void RaiseChild(View view) { }
        public void LowerChild(View view) { }
        /// <summary>
        /// Here ForceLayout only raises LayoutChanged, every time it is called, and nothing is
        /// measured; in Xamarin.Forms ForceLayout lays the children out again, and LayoutChanged
        /// fires only when a child's bounds change.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        protected void UpdateChildrenLayout() { }
        protected virtual void InvalidateLayout() { }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ChildCollection children;

        protected Layout() { children = new ChildCollection(this); }

        public IList<T> Children => children;

        protected virtual void OnAdded(T view) { }
        protected virtual void OnRemoved(T view) { }

        internal class ChildCollection : ObservableCollection<T>
        {
            readonly Layout<T> owner;
            public ChildCollection(Layout<T> owner) { this.owner = owner; }
            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                owner.AddLogicalChild(item);
                owner.OnAdded(item);
            }
            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                owner.RemoveLogicalChild(item);
                owner.OnRemoved(item);
            }
            protected override void SetItem(int index, T item)
            {
                owner.RemoveLogicalChild(this[index]);
                base.SetItem(index, item);
                owner.AddLogicalChild(item);
            }
            protected override void ClearItems()
            {
                foreach (var item in this.ToList()) owner.RemoveLogicalChild(item);
                base.ClearItems();
            }
        }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    /// <summary>
    /// This stub has none of FlexLayout's bindable properties, such as Direction, Wrap or
    /// JustifyContent, so children are only collected.
    /// </summary>
    public class FlexLayout : Layout<View> { }

    public sealed class RowDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public interface IDefinition { }

    public class DefinitionCollection<T> : ObservableCollection<T> where T : IDefinition
    {
        public DefinitionCollection() { }
        public DefinitionCollection(params T[] definitions) { foreach (var d in definitions) Add(d); }
    }

    [TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
        public RowDefinitionCollection() { }
        public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions) { }
    }

    [TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
        public ColumnDefinitionCollection() { }
        public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions) { }
    }

    public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var c = new RowDefinitionCollection();
            foreach (var part in value.Split(',')) c.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(part) });
            return c;
        }
    }

    public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var c = new ColumnDefinitionCollection();
            foreach (var part in value.Split(',')) c.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(part) });
            return c;
        }
    }

    public class Grid : Layout<View>, Grid.IGridList<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new ColumnDefinitionCollection());

        public new IGridList<View> Children => this;

        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        IList<View> BaseChildren => base.Children;

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(View view);
            void AddVertical(View view);
        }

        void IGridList<View>.Add(View view, int left, int top) { SetColumn(view, left); SetRow(view, top); BaseChildren.Add(view); }
        void IGridList<View>.Add(View view, int left, int right, int top, int bottom)
        {
            // The arguments are not checked here, so right equal to left gives a span of zero and
            // a negative left gives a negative column; Xamarin.Forms throws
            // ArgumentOutOfRangeException for a negative left or top and when right is not greater
            // than left or bottom is not greater than top.
            SetColumn(view, left); SetRow(view, top); SetColumnSpan(view, right - left); SetRowSpan(view, bottom - top); BaseChildren.Add(view);
        }
        /// <summary>
        /// This stub takes the number of children as the new column; Xamarin.Forms takes the number
        /// of columns the children already fill, which differs once a child spans columns.
        /// AddVertical does the same for rows.
        /// </summary>
        void IGridList<View>.AddHorizontal(View view) { SetColumn(view, BaseChildren.Count); BaseChildren.Add(view); }
        void IGridList<View>.AddVertical(View view) { SetRow(view, BaseChildren.Count); BaseChildren.Add(view); }

        int IList<View>.IndexOf(View item) => BaseChildren.IndexOf(item);
        void IList<View>.Insert(int index, View item) => BaseChildren.Insert(index, item);
        void IList<View>.RemoveAt(int index) => BaseChildren.RemoveAt(index);
        View IList<View>.this[int index] { get => BaseChildren[index]; set => BaseChildren[index] = value; }
        void ICollection<View>.Add(View item) => BaseChildren.Add(item);
        void ICollection<View>.Clear() => BaseChildren.Clear();
        bool ICollection<View>.Contains(View item) => BaseChildren.Contains(item);
        void ICollection<View>.CopyTo(View[] array, int arrayIndex) => BaseChildren.CopyTo(array, arrayIndex);
        bool ICollection<View>.Remove(View item) => BaseChildren.Remove(item);
        int ICollection<View>.Count => BaseChildren.Count;
        bool ICollection<View>.IsReadOnly => false;
        IEnumerator<View> IEnumerable<View>.GetEnumerator() => BaseChildren.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => BaseChildren.GetEnumerator();
    }

    [Flags] public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = 15 }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
    }

    public enum ConstraintType { RelativeToParent, RelativeToView, Constant }

    [TypeConverter(typeof(ConstraintTypeConverter))]
    public sealed class Constraint
    {
        internal Func<double> Measure;
        public static Constraint Constant(double size) => new Constraint { Measure = () => size };
        /// <summary>
        /// The measure function is dropped, so the returned Constraint has a null Measure; in
        /// Xamarin.Forms the function is kept and called with the layout to get the value.
        /// RelativeToView below likewise drops both its view and its function.
        /// </summary>
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint();
        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure) => new Constraint();
    }

    public sealed class ConstraintTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => Constraint.Constant(double.Parse(value, CultureInfo.InvariantCulture));
    }

    /// <summary>A RelativeLayout constraint written in XAML; nothing is laid out, so it keeps only its constant.</summary>
    public class ConstraintExpression : Xamarin.Forms.Xaml.IMarkupExtension
    {
        public ConstraintType Type { get; set; }
        public string Property { get; set; }
        public string ElementName { get; set; }
        public double Factor { get; set; } = 1;
        public double Constant { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider) => Constraint.Constant(Constant);
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);
    }

    [ContentProperty("Content")]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class TemplatedView : Layout
    {
        public static readonly BindableProperty ControlTemplateProperty = BindableProperty.Create(nameof(ControlTemplate), typeof(ControlTemplate), typeof(TemplatedView), null);
        public ControlTemplate ControlTemplate { get => (ControlTemplate)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }
    }

    public class ControlTemplate : ElementTemplate { }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty OutlineColorProperty = BorderColorProperty;
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public Frame() { Padding = new Thickness(20); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild((Element)o, (Element)n));
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// The animated argument is ignored: the offsets are set at once, Scrolled fires one time,
        /// and the returned task has already completed; Xamarin.Forms animates the scroll when
        /// animated is true.
        /// </summary>
        public System.Threading.Tasks.Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x;
            ScrollY = y;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing here: ScrollX and ScrollY stay as they are and Scrolled is not raised;
        /// Xamarin.Forms scrolls until the element is at the given position.
        /// </summary>
        public System.Threading.Tasks.Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => System.Threading.Tasks.Task.CompletedTask;
    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }
}
