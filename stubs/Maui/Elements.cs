// Stand-in for .NET MAUI (element tree, layouts, styles, resources, name scopes, core structs): headless, keeps the tree, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Microsoft.Maui
{
    public interface IView { }
    public interface IElementHandler { void Invoke(string command, object args = null); }
    public interface IViewHandler : IElementHandler { }

    public enum Aspect { AspectFit, AspectFill, Fill, Center }
    public enum TextAlignment { Start, Center, End, Justify }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum SwipeDirection { Right = 1, Left = 2, Up = 4, Down = 8 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum GestureStatus { Started, Running, Completed, Canceled }
    public enum GridUnitType { Absolute, Star, Auto }
    public enum WebNavigationResult { Success = 1, Cancel, Timeout, Failure }
    public enum WebNavigationEvent { Back = 1, Forward, NewPage, Refresh }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public static Thickness Parse(string s)
        {
            var p = s.Split(',').Select(x => double.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return p.Length switch { 1 => new Thickness(p[0]), 2 => new Thickness(p[0], p[1]), 4 => new Thickness(p[0], p[1], p[2], p[3]), _ => throw new FormatException(s) };
        }
        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    [TypeConverter(typeof(CornerRadiusTypeConverter))]
    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight) { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
        public double TopLeft { get; } public double TopRight { get; } public double BottomLeft { get; } public double BottomRight { get; }
        public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);
    }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
        public static GridLength Parse(string s)
        {
            s = s.Trim();
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : double.Parse(s[..^1], CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
        }
        public override string ToString() => GridUnitType == GridUnitType.Star ? Value + "*" : GridUnitType == GridUnitType.Auto ? "Auto" : Value.ToString(CultureInfo.InvariantCulture);
    }

    public class Easing
    {
        readonly Func<double, double> _f;
        public Easing(Func<double, double> easingFunc) { _f = easingFunc; }
        public double Ease(double v) => _f(v);
        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinIn = new Easing(x => 1 - Math.Cos(x * Math.PI / 2));
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI / 2));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1, 3) + 1);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? 4 * x * x * x : Math.Pow(2 * x - 2, 3) / 2 + 1);
        public static readonly Easing SpringIn = new Easing(x => x * x * ((1.70158 + 1) * x - 1.70158));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);
        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
    }

    public class Keyboard
    {
        Keyboard(string name) { Name = name; }
        public string Name { get; }
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Url { get; } = new Keyboard("Url");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        /// <summary>
        /// An unknown name falls back to Default. MAUI's keyboard converter throws for a name it
        /// cannot resolve.
        /// </summary>
        internal static Keyboard Parse(string s) => (Keyboard)typeof(Keyboard).GetProperty(s.Trim())?.GetValue(null) ?? Default;
    }

    // 文字列からの変換（XAML とバインディング用）
    public abstract class StringTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => Parse(((string)value).Trim());
        protected abstract object Parse(string s);
    }
    public sealed class ThicknessTypeConverter : StringTypeConverter { protected override object Parse(string s) => Thickness.Parse(s); }
    public sealed class GridLengthTypeConverter : StringTypeConverter { protected override object Parse(string s) => GridLength.Parse(s); }
    public sealed class CornerRadiusTypeConverter : StringTypeConverter
    {
        protected override object Parse(string s)
        {
            var p = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            // Any count of values other than four takes the first value as a uniform radius, and
            // anything after it is dropped. MAUI's converter throws for counts other than one or
            // four.
            return p.Length == 4 ? new CornerRadius(p[0], p[1], p[2], p[3]) : new CornerRadius(p[0]);
        }
    }
    public sealed class EasingTypeConverter : StringTypeConverter
    {
        /// <summary>
        /// An unknown easing name gives Linear here. MAUI's easing converter throws instead.
        /// </summary>
        protected override object Parse(string s) => typeof(Easing).GetField(s.Replace("Easing.", ""))?.GetValue(null) ?? Easing.Linear;
    }
}

namespace Microsoft.Maui.Layouts
{
    [Flags] public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = 15 }
}

namespace Microsoft.Maui.Controls.Internals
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
        readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        public object FindByName(string name) => _names.TryGetValue(name, out var o) ? o : null;
        public void RegisterName(string name, object scopedElement) => _names[name] = scopedElement;
        public void UnregisterName(string name) => _names.Remove(name);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }
}

namespace Microsoft.Maui.Controls
{
    public interface IVisual { }
    public sealed class VisualMarker : IVisual
    {
        public static IVisual Default { get; } = new VisualMarker();
        public static IVisual Material { get; } = new VisualMarker();
        public static IVisual MatchParent { get; } = new VisualMarker();
    }
    public sealed class VisualTypeConverter : StringTypeConverter { protected override object Parse(string s) => s == "Material" ? VisualMarker.Material : VisualMarker.Default; }
    public sealed class KeyboardTypeConverter : StringTypeConverter { protected override object Parse(string s) => Keyboard.Parse(s.Replace("Keyboard.", "")); }

    public enum StackOrientation { Vertical, Horizontal }
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ListViewSelectionMode { None, Single }
    public enum ItemsLayoutOrientation { Vertical, Horizontal }
    public enum SnapPointsType { None, Mandatory, MandatorySingle }
    public enum SnapPointsAlignment { Start, Center, End }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }
    public enum LayoutAlignment { Start, Center, End, Fill }
    public sealed class LayoutOptionsConverter : StringTypeConverter
    {
        protected override object Parse(string s) => typeof(LayoutOptions).GetField(s.Replace("LayoutOptions.", ""))?.GetValue(null) ?? throw new FormatException(s);
    }

    // 子要素の出し入れで Parent を付け替えるコレクション
    public class ElementCollection<T> : Collection<T>
    {
        readonly Action<T> _added, _removed;
        public ElementCollection(Action<T> added, Action<T> removed) { _added = added; _removed = removed; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _added?.Invoke(item); }
        protected override void RemoveItem(int index) { var o = this[index]; base.RemoveItem(index); _removed?.Invoke(o); }
        protected override void SetItem(int index, T item) { var o = this[index]; base.SetItem(index, item); _removed?.Invoke(o); _added?.Invoke(item); }
        protected override void ClearItems() { var all = this.ToList(); base.ClearItems(); foreach (var o in all) _removed?.Invoke(o); }
    }

    public class Element : BindableObject
    {
        Element _parent;
        internal Style ImplicitStyle;
        public string StyleId { get; set; }
        public string AutomationId { get; set; }
        public string ClassId { get; set; }
        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                OnPropertyChanging(nameof(Parent));
                _parent = value;
                if (value != null)
                {
                    SetInheritedBindingContext(value.BindingContext);
                    RefreshStylesDeep(this);
                }
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }
        /// <summary>
        /// A plain list: adding an effect neither sets its Element nor attaches it to a platform
        /// view, unlike MAUI.
        /// </summary>
        public IList<Effect> Effects { get; } = new List<Effect>();

        protected virtual void OnParentSet() { }
        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();
        public IEnumerable<Element> Descendants() { foreach (var c in LogicalChildren) { yield return c; foreach (var d in c.Descendants()) yield return d; } }

        internal override void PropagateBindingContext(object context)
        {
            foreach (var c in LogicalChildren.ToList()) c.SetInheritedBindingContext(context);
        }

        internal void AddChild(Element child) { if (child != null) child.Parent = this; }
        internal void RemoveChild(Element child) { if (child != null && child.Parent == this) child.Parent = null; }
        internal void Adopt(object child) => AddChild(child as Element);
        internal void Drop(object child) => RemoveChild(child as Element);

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            return null;
        }

        public virtual bool TryGetResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var rd = e is VisualElement ve ? ve.ResourcesOrNull : e is Application a ? a.ResourcesOrNull : null;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            value = null;
            var app = Application.Current;
            return app?.ResourcesOrNull != null && app.ResourcesOrNull.TryGetValue(key, out value);
        }

        static void RefreshStylesDeep(Element root)
        {
            root.RefreshImplicitStyle();
            foreach (var d in root.Descendants()) d.RefreshImplicitStyle();
        }

        internal void RefreshImplicitStyle()
        {
            if (this is not NavigableElement ne || ne.Style != null) return;
            Style found = null;
            for (var t = GetType(); t != null && t != typeof(BindableObject) && found == null; t = t.BaseType)
                if (TryGetResource(t.FullName, out var v) && v is Style s && (t == GetType() || s.ApplyToDerivedTypes)) found = s;
            // When a different implicit style is found, the new one is applied over the old. The
            // old style's values are not taken back first, as MAUI does.
            if (found != null && found != ImplicitStyle) { ImplicitStyle = found; found.Apply(this); }
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement),
            propertyChanged: (b, o, n) => (n as Style)?.Apply(b));
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        /// <summary>
        /// A plain property: no styles are looked up or applied by class. MAUI applies every style
        /// whose Class matches an entry here.
        /// </summary>
        public IList<string> StyleClass { get; set; }
        public INavigation Navigation => _navigation ??= new NavigationProxy(this);
        NavigationProxy _navigation;
    }

    public class VisualElement : NavigableElement, IView, IAnimatable
    {
        static BindableProperty P<T>(string name, object def = null, BindableProperty.BindingPropertyChangedDelegate changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(VisualElement), def, propertyChanged: changed);
        public static readonly BindableProperty AnchorXProperty = P<double>(nameof(AnchorX), 0.5);
        public static readonly BindableProperty AnchorYProperty = P<double>(nameof(AnchorY), 0.5);
        public static readonly BindableProperty BackgroundProperty = P<Brush>(nameof(Background));
        public static readonly BindableProperty BackgroundColorProperty = P<Color>(nameof(BackgroundColor));
        public static readonly BindableProperty FlowDirectionProperty = P<FlowDirection>(nameof(FlowDirection));
        public static readonly BindableProperty HeightRequestProperty = P<double>(nameof(HeightRequest), -1.0);
        public static readonly BindableProperty WidthRequestProperty = P<double>(nameof(WidthRequest), -1.0);
        public static readonly BindableProperty MinimumHeightRequestProperty = P<double>(nameof(MinimumHeightRequest), -1.0);
        public static readonly BindableProperty MinimumWidthRequestProperty = P<double>(nameof(MinimumWidthRequest), -1.0);
        public static readonly BindableProperty InputTransparentProperty = P<bool>(nameof(InputTransparent));
        public static readonly BindableProperty IsEnabledProperty = P<bool>(nameof(IsEnabled), true);
        public static readonly BindableProperty IsVisibleProperty = P<bool>(nameof(IsVisible), true);
        public static readonly BindableProperty OpacityProperty = P<double>(nameof(Opacity), 1.0);
        public static readonly BindableProperty RotationProperty = P<double>(nameof(Rotation));
        public static readonly BindableProperty RotationXProperty = P<double>(nameof(RotationX));
        public static readonly BindableProperty RotationYProperty = P<double>(nameof(RotationY));
        public static readonly BindableProperty ScaleProperty = P<double>(nameof(Scale), 1.0);
        public static readonly BindableProperty TranslationXProperty = P<double>(nameof(TranslationX));
        public static readonly BindableProperty TranslationYProperty = P<double>(nameof(TranslationY));
        public static readonly BindableProperty VisualProperty = P<IVisual>(nameof(Visual), VisualMarker.MatchParent);
        public static readonly BindableProperty ZIndexProperty = P<int>(nameof(ZIndex));
        public static readonly BindableProperty IsFocusedProperty = P<bool>(nameof(IsFocused));
        public static readonly BindableProperty TabIndexProperty = P<int>(nameof(TabIndex));

        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        [TypeConverter(typeof(VisualTypeConverter))]
        public IVisual Visual { get => (IVisual)GetValue(VisualProperty); set => SetValue(VisualProperty, value); }
        public int ZIndex { get => (int)GetValue(ZIndexProperty); set => SetValue(ZIndexProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public int TabIndex { get => (int)GetValue(TabIndexProperty); set => SetValue(TabIndexProperty, value); }

        // ネイティブ表示（MauiProgram で登録されたハンドラー・レンダラー、無ければ null）
        IViewHandler _handler;
        /// <summary>
        /// Reading Handler builds one on first access. In MAUI, Handler stays null until the
        /// element is connected to a platform view.
        /// </summary>
        public IViewHandler Handler { get => _handler ??= Microsoft.Maui.Handlers.ViewHandler.Create(this); set => _handler = value; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;
        public Rect Bounds => new Rect(X, Y, Width, Height);
        public event EventHandler SizeChanged;
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        ResourceDictionary _resources;
        internal ResourceDictionary ResourcesOrNull => _resources;
        public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }

        ObservableCollection<TriggerBase> _triggers;
        public IList<TriggerBase> Triggers
        {
            get
            {
                if (_triggers != null) return _triggers;
                _triggers = new ObservableCollection<TriggerBase>();
                // Only added triggers are handled. A removed trigger stays attached and keeps
                // setting values, where MAUI detaches it.
                _triggers.CollectionChanged += (s, e) => { foreach (TriggerBase t in e.NewItems ?? new List<TriggerBase>()) t.Attach(this); };
                return _triggers;
            }
        }

        /// <summary>
        /// Both batch calls do nothing. MAUI uses them to hold back layout until the commit.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }

        public bool Focus()
        {
            // Focus always succeeds and sets IsFocused itself, without unfocusing any other
            // element. MAUI asks the platform view and can return false.
            if (IsFocused) return true;
            SetValueCore(IsFocusedProperty, true, false, false);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            SetValueCore(IsFocusedProperty, false, false, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        // 擬似レイアウト：要求サイズ、なければ親の内側サイズ
        internal void Layout(Rect bounds)
        {
            // Every child of a StackLayout, Grid, AbsoluteLayout or ScrollView is placed at the
            // same origin, so children overlap. Stacking, rows, columns, spacing, LayoutOptions
            // and layout bounds are ignored here, unlike MAUI's measure and arrange passes.
            X = bounds.X; Y = bounds.Y;
            bool changed = Width != bounds.Width || Height != bounds.Height;
            Width = bounds.Width; Height = bounds.Height;
            if (changed) { OnSizeAllocated(Width, Height); SizeChanged?.Invoke(this, EventArgs.Empty); }
            foreach (var c in LogicalChildren.OfType<VisualElement>())
            {
                var m = c is View v ? v.Margin : default;
                var pad = this is Layout l ? l.Padding : this is Compatibility.Layout cl ? cl.Padding : this is Page p ? p.Padding : default;
                double w = c.WidthRequest >= 0 ? c.WidthRequest : Math.Max(0, Width - m.HorizontalThickness - pad.HorizontalThickness);
                double h = c.HeightRequest >= 0 ? c.HeightRequest : Math.Max(0, Height - m.VerticalThickness - pad.VerticalThickness);
                c.Layout(new Rect(m.Left + pad.Left, m.Top + pad.Top, w, h));
            }
        }

        protected virtual void OnSizeAllocated(double width, double height) { }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public bool IsFocused { get; }
        public VisualElement VisualElement { get; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
        public View() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(Adopt, Drop); }
        internal override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public IList<IView> Children { get; }
        protected Layout() { Children = new ElementCollection<IView>(Adopt, Drop); }
        public void Add(IView child) => Children.Add(child);
        public void Clear() => Children.Clear();
        public int Count => Children.Count;
        internal override IEnumerable<Element> LogicalChildren => Children.OfType<Element>().Concat(base.LogicalChildren);
    }

    public abstract class StackBase : Layout
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackBase), 0.0);
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public class StackLayout : StackBase
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
        public RowDefinition() { }
        public RowDefinition(GridLength height) { Height = height; }
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }
    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
        public ColumnDefinition() { }
        public ColumnDefinition(GridLength width) { Width = width; }
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }
    public sealed class RowDefinitionCollection : List<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : List<ColumnDefinition> { }

    public class Grid : Layout
    {
        static BindableProperty A(string name) => BindableProperty.CreateAttached(name, typeof(int), typeof(Grid), name.EndsWith("Span") ? 1 : 0);
        public static readonly BindableProperty RowProperty = A("Row");
        public static readonly BindableProperty ColumnProperty = A("Column");
        public static readonly BindableProperty RowSpanProperty = A("RowSpan");
        public static readonly BindableProperty ColumnSpanProperty = A("ColumnSpan");
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 0.0);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 0.0);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null, defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null, defaultValueCreator: b => new ColumnDefinitionCollection());
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
        public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
        public void Add(IView view, int column, int row) { if (view is BindableObject b) { SetColumn(b, column); SetRow(b, row); } Children.Add(view); }
    }

    public class AbsoluteLayout : Layout
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rect), typeof(AbsoluteLayout), new Rect(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static void SetLayoutBounds(BindableObject bindable, Rect bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static Rect GetLayoutBounds(BindableObject bindable) => (Rect)bindable.GetValue(LayoutBoundsProperty);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
    }

    public class TemplatedView : Compatibility.Layout { }

    [ContentProperty(nameof(Content))]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        internal override IEnumerable<Element> LogicalChildren => (Content != null ? new Element[] { Content } : Array.Empty<Element>()).Concat(base.LogicalChildren);
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Compatibility.Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
            propertyChanged: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        public event EventHandler<ScrolledEventArgs> Scrolled;
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            // The position is taken as given and set at once. It is not clamped to the content
            // size, and the animated flag and any platform view are ignored.
            ScrollX = x; ScrollY = y;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return Task.CompletedTask;
        }
        internal override IEnumerable<Element> LogicalChildren => (Content != null ? new Element[] { Content } : Array.Empty<Element>()).Concat(base.LogicalChildren);
    }
    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; } public double ScrollY { get; }
    }

    public class Effect { public Element Element { get; internal set; } }
    public class RoutingEffect : Effect { public RoutingEffect(string effectId) { ResolveId = effectId; } public string ResolveId { get; } }

    [TypeConverter(typeof(BrushTypeConverter))]
    public abstract class Brush { public static implicit operator Brush(Color color) => new SolidColorBrush(color); }
    public class SolidColorBrush : Brush { public SolidColorBrush() { } public SolidColorBrush(Color color) { Color = color; } public Color Color { get; set; } }
    public sealed class BrushTypeConverter : StringTypeConverter { protected override object Parse(string s) => new SolidColorBrush(Color.Parse(s)); }

    // スタイル・リソース
    public sealed class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _d = new Dictionary<string, object>();
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();
        public object this[string key]
        {
            get => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => _d[key] = value;
        }
        public void Add(string key, object value) => _d.Add(key, value);
        public void Add(Style style) => _d[style.TargetType.FullName] = style;
        public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);
        /// <summary>
        /// Style sheets are dropped, so no CSS is ever applied. MAUI applies a merged sheet to the
        /// elements under the dictionary.
        /// </summary>
        public void Add(StyleSheets.StyleSheet sheet) { }
        public bool TryGetValue(string key, out object value)
        {
            if (_d.TryGetValue(key, out value)) return true;
            foreach (var m in MergedDictionaries.Reverse()) if (m.TryGetValue(key, out value)) return true;
            return false;
        }
        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) => _d.Remove(key);
        public ICollection<string> Keys => _d.Keys;
        public ICollection<object> Values => _d.Values;
        public int Count => _d.Count;
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => _d.Add(item.Key, item.Value);
        public void Clear() => _d.Clear();
        public bool Contains(KeyValuePair<string, object> item) => _d.Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_d).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => _d.Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _d.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _d.GetEnumerator();
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            // Only setters with a Property are applied, and always to the target itself.
            // TargetName, Class and CanCascade have no effect here, unlike in MAUI.
            foreach (var s in Setters) if (s.Property != null) target.SetValueFromStyle(s.Property, s.Value);
            // The style's triggers are attached again on each Apply, so a style applied twice to
            // an element leaves two copies of each trigger.
            if (target is VisualElement ve) foreach (var t in Triggers) t.Attach(ve);
        }
    }

    public abstract class TriggerBase : BindableObject
    {
        protected TriggerBase(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        internal abstract void Attach(VisualElement element);

        internal void Update(BindableObject target, bool active, Dictionary<BindableProperty, object> saved)
        {
            foreach (var s in Setters)
            {
                if (s.Property == null) continue;
                if (active) { if (!saved.ContainsKey(s.Property)) saved[s.Property] = target.GetValue(s.Property); target.SetValue(s.Property, s.Value); }
                else if (saved.Remove(s.Property, out var old)) target.SetValue(s.Property, old);
            }
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Trigger : TriggerBase
    {
        public Trigger(Type targetType) : base(targetType) { }
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        internal override void Attach(VisualElement element)
        {
            var saved = new Dictionary<BindableProperty, object>();
            void Check() { if (Property != null) Update(element, Equals(element.GetValue(Property), BindableObject.ConvertTo(Value, Property.ReturnType)), saved); }
            element.PropertyChanged += (s, e) => { if (Property != null && e.PropertyName == Property.PropertyName) Check(); };
            Check();
        }
    }
}

namespace Microsoft.Maui.Controls.StyleSheets
{
    public sealed class StyleSheet
    {
        /// <summary>
        /// The text is ignored and an empty sheet comes back. MAUI parses the CSS rules.
        /// </summary>
        public static StyleSheet FromString(string stylesheet) => new StyleSheet();
        public static StyleSheet FromReader(System.IO.TextReader reader) => new StyleSheet();
    }
}

namespace Microsoft.Maui.Controls.Compatibility
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        /// <summary>
        /// A no-op: nothing is measured or arranged again. Elements here move only when
        /// VisualElement.Layout is called.
        /// </summary>
        public void ForceLayout() { }
    }
}
