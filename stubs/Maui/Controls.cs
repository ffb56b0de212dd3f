// Stand-in for .NET MAUI (controls, lists, templates, gestures, images, web view): headless, keeps state and raises events, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    static class BP
    {
        public static BindableProperty Of<TOwner, T>(string name, object def = null, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(TOwner), def, mode, propertyChanged: changed);
    }

    [ContentProperty(nameof(Text))]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<Label, string>(nameof(Text));
        public static readonly BindableProperty FormattedTextProperty = BP.Of<Label, FormattedString>(nameof(FormattedText), changed: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public static readonly BindableProperty TextColorProperty = BP.Of<Label, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BP.Of<Label, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<Label, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty FontFamilyProperty = BP.Of<Label, string>(nameof(FontFamily));
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<Label, double>(nameof(CharacterSpacing));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<Label, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<Label, TextAlignment>(nameof(VerticalTextAlignment));
        public static readonly BindableProperty LineBreakModeProperty = BP.Of<Label, LineBreakMode>(nameof(LineBreakMode), LineBreakMode.WordWrap);
        public static readonly BindableProperty LineHeightProperty = BP.Of<Label, double>(nameof(LineHeight), -1.0);
        public static readonly BindableProperty MaxLinesProperty = BP.Of<Label, int>(nameof(MaxLines), -1);
        public static readonly BindableProperty PaddingProperty = BP.Of<Label, Thickness>(nameof(Padding));
        public static readonly BindableProperty TextDecorationsProperty = BP.Of<Label, TextDecorations>(nameof(TextDecorations));
        public static readonly BindableProperty TextTransformProperty = BP.Of<Label, TextTransform>(nameof(TextTransform));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        internal override IEnumerable<Element> LogicalChildren => FormattedText != null ? base.LogicalChildren.Append(FormattedText) : base.LogicalChildren;
    }

    [ContentProperty(nameof(Spans))]
    public class FormattedString : Element
    {
        public FormattedString() { Spans = new ElementCollection<Span>(Adopt, Drop); }
        public IList<Span> Spans { get; }
        public static implicit operator FormattedString(string text) { var f = new FormattedString(); f.Spans.Add(new Span { Text = text }); return f; }
        public static explicit operator string(FormattedString formatted) => formatted?.ToString();
        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
        internal override IEnumerable<Element> LogicalChildren => Spans;
    }

    public class GestureElement : Element
    {
        public GestureElement() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(Adopt, Drop); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
        internal override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
    }

    [ContentProperty(nameof(Text))]
    public class Span : GestureElement
    {
        public static readonly BindableProperty TextProperty = BP.Of<Span, string>(nameof(Text), "");
        public static readonly BindableProperty TextColorProperty = BP.Of<Span, Color>(nameof(TextColor));
        public static readonly BindableProperty BackgroundColorProperty = BP.Of<Span, Color>(nameof(BackgroundColor));
        public static readonly BindableProperty FontSizeProperty = BP.Of<Span, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<Span, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty TextDecorationsProperty = BP.Of<Span, TextDecorations>(nameof(TextDecorations));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<Button, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = BP.Of<Button, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BP.Of<Button, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<Button, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<Button, double>(nameof(CharacterSpacing));
        public static readonly BindableProperty BorderColorProperty = BP.Of<Button, Color>(nameof(BorderColor));
        public static readonly BindableProperty BorderWidthProperty = BP.Of<Button, double>(nameof(BorderWidth), -1.0);
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<Button, int>(nameof(CornerRadius), -1);
        public static readonly BindableProperty PaddingProperty = BP.Of<Button, Thickness>(nameof(Padding));
        public static readonly BindableProperty TextTransformProperty = BP.Of<Button, TextTransform>(nameof(TextTransform), TextTransform.Default);
        public static readonly BindableProperty ImageSourceProperty = BP.Of<Button, ImageSource>(nameof(ImageSource));
        public static readonly BindableProperty CommandProperty = BP.Of<Button, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<Button, object>(nameof(CommandParameter));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public event EventHandler Clicked, Pressed, Released;
        /// <summary>
        /// Command is consulted only at click time. Nothing here subscribes to CanExecuteChanged or
        /// turns IsEnabled off when CanExecute is false, as MAUI's Button does. A button whose
        /// command cannot execute therefore still raises Clicked. One call raises Pressed, Released
        /// and Clicked back to back, with no real press in between.
        /// </summary>
        public void SendClicked()
        {
            if (!IsEnabled) return;
            Pressed?.Invoke(this, EventArgs.Empty); Released?.Invoke(this, EventArgs.Empty);
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BP.Of<ImageButton, ImageSource>(nameof(Source));
        public static readonly BindableProperty AspectProperty = BP.Of<ImageButton, Aspect>(nameof(Aspect));
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<ImageButton, int>(nameof(CornerRadius));
        public static readonly BindableProperty BorderColorProperty = BP.Of<ImageButton, Color>(nameof(BorderColor));
        public static readonly BindableProperty BorderWidthProperty = BP.Of<ImageButton, double>(nameof(BorderWidth));
        public static readonly BindableProperty PaddingProperty = BP.Of<ImageButton, Thickness>(nameof(Padding));
        public static readonly BindableProperty CommandProperty = BP.Of<ImageButton, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<ImageButton, object>(nameof(CommandParameter));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public event EventHandler Clicked, Pressed, Released;
        /// <summary>
        /// Uses the same click sequence as Button.SendClicked. Here too, CanExecuteChanged is never
        /// watched and IsEnabled does not follow the command.
        /// </summary>
        public void SendClicked()
        {
            if (!IsEnabled) return;
            Pressed?.Invoke(this, EventArgs.Empty); Released?.Invoke(this, EventArgs.Empty);
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BP.Of<BoxView, Color>(nameof(Color));
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<BoxView, CornerRadius>(nameof(CornerRadius));
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BP.Of<ActivityIndicator, bool>(nameof(IsRunning));
        public static readonly BindableProperty ColorProperty = BP.Of<ActivityIndicator, Color>(nameof(Color));
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BP.Of<Switch, bool>(nameof(IsToggled), false, BindingMode.TwoWay,
            (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty OnColorProperty = BP.Of<Switch, Color>(nameof(OnColor));
        public static readonly BindableProperty ThumbColorProperty = BP.Of<Switch, Color>(nameof(ThumbColor));
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }
        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public event EventHandler<ToggledEventArgs> Toggled;
    }
    public class ToggledEventArgs : EventArgs { public ToggledEventArgs(bool value) { Value = value; } public bool Value { get; } }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<InputView, string>(nameof(Text), null, BindingMode.TwoWay,
            (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty PlaceholderProperty = BP.Of<InputView, string>(nameof(Placeholder));
        public static readonly BindableProperty PlaceholderColorProperty = BP.Of<InputView, Color>(nameof(PlaceholderColor));
        public static readonly BindableProperty TextColorProperty = BP.Of<InputView, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BP.Of<InputView, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<InputView, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<InputView, double>(nameof(CharacterSpacing));
        public static readonly BindableProperty MaxLengthProperty = BP.Of<InputView, int>(nameof(MaxLength), int.MaxValue);
        public static readonly BindableProperty KeyboardProperty = BP.Of<InputView, Keyboard>(nameof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty IsReadOnlyProperty = BP.Of<InputView, bool>(nameof(IsReadOnly));
        public static readonly BindableProperty TextTransformProperty = BP.Of<InputView, TextTransform>(nameof(TextTransform));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        [TypeConverter(typeof(KeyboardTypeConverter))]
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; } public string NewTextValue { get; }
    }

    public class Entry : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;
        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
        public new static readonly BindableProperty FontSizeProperty = InputView.FontSizeProperty;
        public new static readonly BindableProperty CharacterSpacingProperty = InputView.CharacterSpacingProperty;
        public new static readonly BindableProperty KeyboardProperty = InputView.KeyboardProperty;
        public static readonly BindableProperty IsPasswordProperty = BP.Of<Entry, bool>(nameof(IsPassword));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<Entry, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<Entry, TextAlignment>(nameof(VerticalTextAlignment));
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : InputView
    {
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class SearchBar : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;
        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
        public new static readonly BindableProperty PlaceholderColorProperty = InputView.PlaceholderColorProperty;
        public static readonly BindableProperty SearchCommandProperty = BP.Of<SearchBar, ICommand>(nameof(SearchCommand));
        public ICommand SearchCommand { get => (ICommand)GetValue(SearchCommandProperty); set => SetValue(SearchCommandProperty, value); }
        public event EventHandler SearchButtonPressed;
        public void OnSearchButtonPressed()
        {
            SearchButtonPressed?.Invoke(this, EventArgs.Empty);
            // The command receives the current Text as its parameter, and SearchButtonPressed
            // fires even when CanExecute is false. MAUI passes SearchCommandParameter and returns
            // without raising the event when CanExecute is false.
            if (SearchCommand?.CanExecute(Text) == true) SearchCommand.Execute(Text);
        }
    }

    // 画像
    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };
        /// <summary>
        /// Only an absolute URI whose scheme starts with "http" becomes a UriImageSource. Every
        /// other absolute URI, and every relative path, becomes a FileImageSource, whereas MAUI
        /// sends any absolute non-file URI to FromUri.
        /// </summary>
        public static implicit operator ImageSource(string source)
            => source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var u) && u.Scheme.StartsWith("http") ? FromUri(u) : FromFile(source);
        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
        /// <summary>
        /// Every source reports itself as not empty, including a FileImageSource with no File and a
        /// UriImageSource with no Uri. In MAUI both of those are empty.
        /// </summary>
        public virtual bool IsEmpty => false;
    }
    public sealed class ImageSourceConverter : StringTypeConverter { protected override object Parse(string s) => (ImageSource)s; }
    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BP.Of<FileImageSource, string>(nameof(File));
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
        public override string ToString() => File;
    }
    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BP.Of<UriImageSource, Uri>(nameof(Uri));
        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public bool CachingEnabled { get; set; } = true;
        public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
        public override string ToString() => Uri?.ToString();
    }
    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        public override string ToString() => "stream";
    }

    public class Image : View, IImageController
    {
        public static readonly BindableProperty IsLoadingProperty = BP.Of<Image, bool>(nameof(IsLoading));
        public static readonly BindableProperty SourceProperty = BP.Of<Image, ImageSource>(nameof(Source));
        public static readonly BindableProperty AspectProperty = BP.Of<Image, Aspect>(nameof(Aspect));
        public static readonly BindableProperty IsAnimationPlayingProperty = BP.Of<Image, bool>(nameof(IsAnimationPlaying));
        public static readonly BindableProperty IsOpaqueProperty = BP.Of<Image, bool>(nameof(IsOpaque));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsAnimationPlaying { get => (bool)GetValue(IsAnimationPlayingProperty); set => SetValue(IsAnimationPlayingProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        /// <summary>
        /// Nothing ever loads the source, so IsLoading stays false unless a caller sets it through
        /// IImageController.SetIsLoading.
        /// </summary>
        public bool IsLoading => (bool)GetValue(IsLoadingProperty);
        void IImageController.SetIsLoading(bool isLoading) => SetValue(IsLoadingProperty, isLoading);
    }

    // WebView：Navigating で Cancel できる、履歴つき
    [TypeConverter(typeof(WebViewSourceTypeConverter))]
    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
        public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url?.AbsoluteUri };
    }
    public sealed class WebViewSourceTypeConverter : StringTypeConverter { protected override object Parse(string s) => (WebViewSource)s; }
    public class UrlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty UrlProperty = BP.Of<UrlWebViewSource, string>(nameof(Url));
        public string Url { get => (string)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
    }
    public class HtmlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty HtmlProperty = BP.Of<HtmlWebViewSource, string>(nameof(Html));
        public static readonly BindableProperty BaseUrlProperty = BP.Of<HtmlWebViewSource, string>(nameof(BaseUrl));
        public string Html { get => (string)GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }
        public string BaseUrl { get => (string)GetValue(BaseUrlProperty); set => SetValue(BaseUrlProperty, value); }
    }

    public class WebNavigationEventArgs : EventArgs
    {
        protected WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) { NavigationEvent = navigationEvent; Source = source; Url = url; }
        public WebNavigationEvent NavigationEvent { get; }
        public WebViewSource Source { get; }
        public string Url { get; }
    }
    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : base(navigationEvent, source, url) { }
        public bool Cancel { get; set; }
    }
    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result) : base(navigationEvent, source, url) { Result = result; }
        public WebNavigationResult Result { get; }
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BP.Of<WebView, WebViewSource>(nameof(Source), changed: (b, o, n) => ((WebView)b).OnSourceSet((WebViewSource)n));
        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        readonly List<string> _history = new List<string>();
        int _index = -1;
        public bool CanGoBack => _index > 0;
        public bool CanGoForward => _index < _history.Count - 1;
        public string CurrentUrl => _index >= 0 ? _history[_index] : null;
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        // 実機と同じく読み込みは後から（イベントの購読が間に合うように UI スレッドへ回す）
        int _loads;
        void OnSourceSet(WebViewSource source)
        {
            if (source == null) return;
            // An HtmlWebViewSource navigates to its BaseUrl, or to about:blank when BaseUrl is
            // null. Its Html is never rendered.
            var url = source is UrlWebViewSource u ? u.Url : (source as HtmlWebViewSource)?.BaseUrl ?? "about:blank";
            int n = ++_loads;
            // Each posted load remembers the counter value current when it was queued and runs
            // only if no newer source arrived first. For example, setting two sources in a row
            // posts n=1 and n=2, and only the second navigates.
            Microsoft.Maui.StandIn.Host.Post(() => { if (n == _loads) Navigate(url, WebNavigationEvent.NewPage); });
        }

        // ページ内リンクを踏んだことにする（Host 用）
        public bool Navigate(string url, WebNavigationEvent kind = WebNavigationEvent.NewPage)
        {
            var args = new WebNavigatingEventArgs(kind, Source, url);
            Navigating?.Invoke(this, args);
            if (args.Cancel) return false;
            switch (kind)
            {
                case WebNavigationEvent.Back: _index--; break;
                case WebNavigationEvent.Forward: _index++; break;
                case WebNavigationEvent.NewPage:
                    // Starting a new page from the middle of the history drops the forward
                    // entries. With history A, B, C and _index 0, navigating to D leaves A, D with
                    // _index 1.
                    if (_index < _history.Count - 1) _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                    _history.Add(url); _index = _history.Count - 1; break;
            }
            OnPropertyChanged(nameof(CanGoBack)); OnPropertyChanged(nameof(CanGoForward));
            // Navigated always reports Success, because no load can fail here. A Refresh leaves
            // both the history and _index unchanged.
            Navigated?.Invoke(this, new WebNavigatedEventArgs(kind, Source, url, WebNavigationResult.Success));
            return true;
        }

        public void GoBack() { if (CanGoBack) Navigate(_history[_index - 1], WebNavigationEvent.Back); }
        public void GoForward() { if (CanGoForward) Navigate(_history[_index + 1], WebNavigationEvent.Forward); }
        public void Reload() { if (_index >= 0) Navigate(_history[_index], WebNavigationEvent.Refresh); }
        /// <summary>
        /// Scripts never run. EvaluateJavaScriptAsync always completes with null and Eval does
        /// nothing, unlike MAUI, which executes them in the loaded page.
        /// </summary>
        public Task<string> EvaluateJavaScriptAsync(string script) => Task.FromResult<string>(null);
        public void Eval(string script) { }
    }

    // テンプレート
    public class ElementTemplate
    {
        readonly Func<object> _factory;
        internal ElementTemplate() { }
        internal ElementTemplate(Type type) { Type = type; _factory = () => Activator.CreateInstance(type); }
        internal ElementTemplate(Func<object> loadTemplate) { _factory = loadTemplate; }
        public Type Type { get; }
        public Func<object> LoadTemplate { get; set; }
        public object CreateContent() => (LoadTemplate ?? _factory)?.Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();
        public void SetValue(BindableProperty property, object value) => Values[property] = value;
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    static class Templates
    {
        public static object Create(DataTemplate template, object item, BindableObject container)
        {
            while (template is DataTemplateSelector sel) template = sel.SelectTemplate(item, container);
            var content = template?.CreateContent();
            if (content is BindableObject b) foreach (var kv in template.Values) b.SetValue(kv.Key, kv.Value);
            return content;
        }
    }

    // セル
    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BP.Of<Cell, bool>(nameof(IsEnabled), true);
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        /// <summary>
        /// This is a plain List, so added menu items get no parent and no inherited BindingContext
        /// from the cell. MAUI parents context actions to their cell.
        /// </summary>
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();
        public event EventHandler Appearing, Disappearing, Tapped;
        internal void SendAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        internal void SendDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
        internal void SendTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        protected override void OnBindingContextChanged() => base.OnBindingContextChanged();
        /// <summary>
        /// Does nothing here, since no layout or measuring takes place.
        /// </summary>
        public void ForceUpdateSize() { }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;
        public View View { get => _view; set { Drop(_view); _view = value; Adopt(value); } }
        internal override IEnumerable<Element> LogicalChildren => _view != null ? new Element[] { _view } : Array.Empty<Element>();
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BP.Of<TextCell, string>(nameof(Text));
        public static readonly BindableProperty DetailProperty = BP.Of<TextCell, string>(nameof(Detail));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
    }

    // ItemsSource の各項目にテンプレートから子要素を作る
    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BP.Of<ItemsView<TVisual>, IEnumerable>(nameof(ItemsSource), changed: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BP.Of<ItemsView<TVisual>, DataTemplate>(nameof(ItemTemplate), changed: (b, o, n) => ((ItemsView<TVisual>)b).Rebuild());
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        readonly List<(object item, TVisual visual)> _rows = new List<(object, TVisual)>();
        public IReadOnlyList<(object Item, TVisual Visual)> Rows => _rows;

        void OnItemsSourceChanged(IEnumerable o, IEnumerable n)
        {
            if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= OnCollectionChanged;
            if (n is INotifyCollectionChanged nc) nc.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        protected virtual TVisual CreateDefault(object item) => null;

        internal void Rebuild()
        {
            var old = new Dictionary<object, TVisual>(ReferenceEqualityComparer.Instance);
            foreach (var r in _rows) old.TryAdd(r.item ?? this, r.visual);
            _rows.Clear();
            if (ItemsSource == null) return;
            foreach (var item in ItemsSource.Cast<object>().ToList())
            {
                if (!old.Remove(item ?? this, out var v))
                {
                    v = (ItemTemplate != null ? Templates.Create(ItemTemplate, item, this) as TVisual : null) ?? CreateDefault(item);
                    if (v == null) continue;
                    v.BindingContext = item;
                }
                _rows.Add((item, v));
                if (v is Element e) e.Parent = this;
            }
            OnRowsChanged();
        }
        internal virtual void OnRowsChanged() { }
        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_rows.Select(r => r.visual).OfType<Element>());
        internal override void PropagateBindingContext(object context)
        {
            foreach (var c in base.LogicalChildren.ToList()) c.SetInheritedBindingContext(context);
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; } public object Item { get; } public int ItemIndex { get; }
    }
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; } public int SelectedItemIndex { get; }
    }
    public sealed class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; }
        public object Item { get; } public int ItemIndex { get; }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BP.Of<ListView, object>(nameof(SelectedItem), null, BindingMode.OneWayToSource,
            (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOf(n))));
        public static readonly BindableProperty HasUnevenRowsProperty = BP.Of<ListView, bool>(nameof(HasUnevenRows));
        public static readonly BindableProperty RowHeightProperty = BP.Of<ListView, int>(nameof(RowHeight), -1);
        public static readonly BindableProperty SelectionModeProperty = BP.Of<ListView, ListViewSelectionMode>(nameof(SelectionMode), ListViewSelectionMode.Single);
        public static readonly BindableProperty SeparatorColorProperty = BP.Of<ListView, Color>(nameof(SeparatorColor));
        public static readonly BindableProperty SeparatorVisibilityProperty = BP.Of<ListView, SeparatorVisibility>(nameof(SeparatorVisibility));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BP.Of<ListView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BP.Of<ListView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));
        public static readonly BindableProperty HeaderProperty = BP.Of<ListView, object>(nameof(Header), changed: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public static readonly BindableProperty FooterProperty = BP.Of<ListView, object>(nameof(Footer), changed: (b, o, n) => { ((Element)b).Drop(o); ((Element)b).Adopt(n); });
        public static readonly BindableProperty IsRefreshingProperty = BP.Of<ListView, bool>(nameof(IsRefreshing), false, BindingMode.TwoWay);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BP.Of<ListView, bool>(nameof(IsPullToRefreshEnabled));
        public static readonly BindableProperty RefreshCommandProperty = BP.Of<ListView, ICommand>(nameof(RefreshCommand));
        public ListView() { }
        public ListView(ListViewCachingStrategy cachingStrategy) { CachingStrategy = cachingStrategy; }
        public ListViewCachingStrategy CachingStrategy { get; private set; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing, ItemDisappearing;
        public event EventHandler<ScrolledEventArgs> Scrolled;
        public event EventHandler Refreshing;

        protected override Cell CreateDefault(object item) => new TextCell { Text = item?.ToString() };
        int IndexOf(object item) { for (int i = 0; i < Rows.Count; i++) if (Equals(Rows[i].Item, item)) return i; return -1; }

        // 画面に入る行だけ ItemAppearing（画面の高さ ÷ 行の高さ、ScrollTo でその行まで広がる）
        readonly HashSet<Cell> _appeared = new HashSet<Cell>();
        int _visibleUntil = -1;
        internal override void OnRowsChanged() { if (Rows.Count == 0) _visibleUntil = -1; ShowRows(_visibleUntil); } // 空になったリストは先頭から

        void ShowRows(int until)
        {
            var d = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
            // Rows count as on screen by display size rather than by rendering, using 80 per row
            // when RowHeight is unset. For example, a display 2400 high at density 3 gives
            // ceil(800 / 80) - 1 = 9, so rows 0 through 9 appear. An earlier ScrollTo or tap can
            // only push this limit further.
            until = Math.Max(until, (int)Math.Ceiling(d.Height / d.Density / (RowHeight > 0 ? RowHeight : 80)) - 1);
            _visibleUntil = until;
            for (int i = 0; i < Rows.Count && i <= until; i++)
                if (_appeared.Add(Rows[i].Visual)) { Rows[i].Visual.SendAppearing(); ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(Rows[i].Item, i)); }
        }

        public void NotifyRowTapped(int index)
        {
            ShowRows(index); // タップできる行は画面に出ている（そこまでスクロールした）
            var row = Rows[index];
            row.Visual.SendTapped();
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = row.Item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, row.Item, index));
        }

        public void BeginRefresh() { IsRefreshing = true; Refreshing?.Invoke(this, EventArgs.Empty); if (RefreshCommand?.CanExecute(null) == true) RefreshCommand.Execute(null); }
        public void EndRefresh() => IsRefreshing = false;
        /// <summary>
        /// An item not in the list yields index -1, which leaves only the screen-height rows shown.
        /// This ListView never raises Scrolled.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) => ShowRows(IndexOf(item));
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) => ShowRows(IndexOf(item));
        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Header, Footer }.OfType<Element>());
        internal override void PropagateBindingContext(object context)
        {
            base.PropagateBindingContext(context);
            foreach (var e in new[] { Header, Footer }.OfType<Element>()) e.SetInheritedBindingContext(context);
        }
    }

    // CollectionView / CarouselView
    public class ItemsLayout : BindableObject
    {
        public static readonly BindableProperty SnapPointsAlignmentProperty = BP.Of<ItemsLayout, SnapPointsAlignment>(nameof(SnapPointsAlignment));
        public static readonly BindableProperty SnapPointsTypeProperty = BP.Of<ItemsLayout, SnapPointsType>(nameof(SnapPointsType));
        protected ItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
        public ItemsLayoutOrientation Orientation { get; }
        public SnapPointsAlignment SnapPointsAlignment { get => (SnapPointsAlignment)GetValue(SnapPointsAlignmentProperty); set => SetValue(SnapPointsAlignmentProperty, value); }
        public SnapPointsType SnapPointsType { get => (SnapPointsType)GetValue(SnapPointsTypeProperty); set => SetValue(SnapPointsTypeProperty, value); }
    }
    public class LinearItemsLayout : ItemsLayout
    {
        public static readonly BindableProperty ItemSpacingProperty = BP.Of<LinearItemsLayout, double>(nameof(ItemSpacing));
        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public static readonly LinearItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly LinearItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
        public static readonly LinearItemsLayout CarouselDefault = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
    }

    public class ItemsViewScrolledEventArgs : EventArgs
    {
        public int CenterItemIndex { get; set; } public int FirstVisibleItemIndex { get; set; } public int LastVisibleItemIndex { get; set; }
        public double HorizontalOffset { get; set; } public double VerticalOffset { get; set; }
    }

    public abstract class ItemsView : ItemsView<View>
    {
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BP.Of<ItemsView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BP.Of<ItemsView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));
        public static readonly BindableProperty EmptyViewProperty = BP.Of<ItemsView, object>(nameof(EmptyView));
        public static readonly BindableProperty RemainingItemsThresholdProperty = BP.Of<ItemsView, int>(nameof(RemainingItemsThreshold), -1);
        public new static readonly BindableProperty ItemsSourceProperty = ItemsView<View>.ItemsSourceProperty;
        public new static readonly BindableProperty ItemTemplateProperty = ItemsView<View>.ItemTemplateProperty;
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        /// <summary>
        /// Nothing here ever displays or parents EmptyView, even when ItemsSource is empty.
        /// </summary>
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public int RemainingItemsThreshold { get => (int)GetValue(RemainingItemsThresholdProperty); set => SetValue(RemainingItemsThresholdProperty, value); }
        public event EventHandler<ItemsViewScrolledEventArgs> Scrolled;
        /// <summary>
        /// This event is never raised here. MAUI raises it when scrolling comes within
        /// RemainingItemsThreshold items of the end.
        /// </summary>
        public event EventHandler RemainingItemsThresholdReached;
        protected override View CreateDefault(object item) => new Label { Text = item?.ToString() };
        internal int IndexOfItem(object item) { for (int i = 0; i < Rows.Count; i++) if (Equals(Rows[i].Item, item)) return i; return -1; }
        public virtual void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
            => OnScrolledTo(index);
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
            => ScrollTo(IndexOfItem(item), -1, position, animate);
        internal virtual void OnScrolledTo(int index)
        {
            if (index < 0) return;
            // A scroll reports the target index as the first, center and last visible item. Both
            // offsets stay at zero, unlike MAUI, where they reflect the real scroll position.
            Scrolled?.Invoke(this, new ItemsViewScrolledEventArgs { CenterItemIndex = index, FirstVisibleItemIndex = index, LastVisibleItemIndex = index });
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection) { PreviousSelection = previousSelection; CurrentSelection = currentSelection; }
        public IReadOnlyList<object> PreviousSelection { get; } public IReadOnlyList<object> CurrentSelection { get; }
    }

    public class CollectionView : ItemsView
    {
        public static readonly BindableProperty SelectedItemProperty = BP.Of<CollectionView, object>(nameof(SelectedItem), null, BindingMode.TwoWay,
            (b, o, n) => ((CollectionView)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs(o == null ? new object[0] : new[] { o }, n == null ? new object[0] : new[] { n })));
        public static readonly BindableProperty ItemsLayoutProperty = BP.Of<CollectionView, ItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.Vertical);
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ItemsLayout ItemsLayout { get => (ItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int previousPosition, int currentPosition) { PreviousPosition = previousPosition; CurrentPosition = currentPosition; }
        public int PreviousPosition { get; } public int CurrentPosition { get; }
    }
    public class CurrentItemChangedEventArgs : EventArgs
    {
        public CurrentItemChangedEventArgs(object previousItem, object currentItem) { PreviousItem = previousItem; CurrentItem = currentItem; }
        public object PreviousItem { get; } public object CurrentItem { get; }
    }

    public class CarouselView : ItemsView
    {
        public static readonly BindableProperty PositionProperty = BP.Of<CarouselView, int>(nameof(Position), 0, BindingMode.TwoWay, (b, o, n) => ((CarouselView)b).OnPositionChanged((int)o, (int)n));
        public static readonly BindableProperty CurrentItemProperty = BP.Of<CarouselView, object>(nameof(CurrentItem), null, BindingMode.TwoWay, (b, o, n) => ((CarouselView)b).OnCurrentItemChanged(o, n));
        public static readonly BindableProperty LoopProperty = BP.Of<CarouselView, bool>(nameof(Loop), true);
        public static readonly BindableProperty IsSwipeEnabledProperty = BP.Of<CarouselView, bool>(nameof(IsSwipeEnabled), true);
        public static readonly BindableProperty PeekAreaInsetsProperty = BP.Of<CarouselView, Thickness>(nameof(PeekAreaInsets));
        public static readonly BindableProperty ItemsLayoutProperty = BP.Of<CarouselView, LinearItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.CarouselDefault);
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public Thickness PeekAreaInsets { get => (Thickness)GetValue(PeekAreaInsetsProperty); set => SetValue(PeekAreaInsetsProperty, value); }
        public LinearItemsLayout ItemsLayout { get => (LinearItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;
        bool _syncing;

        void OnPositionChanged(int o, int n)
        {
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(o, n));
            if (_syncing || n < 0 || n >= Rows.Count) return;
            _syncing = true; CurrentItem = Rows[n].Item; _syncing = false;
        }
        void OnCurrentItemChanged(object o, object n)
        {
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(o, n));
            if (_syncing) return;
            var i = IndexOfItem(n);
            if (i >= 0) { _syncing = true; Position = i; _syncing = false; }
        }
        internal override void OnRowsChanged()
        {
            if (Rows.Count == 0) return;
            var i = IndexOfItem(CurrentItem);
            if (i < 0) { _syncing = true; Position = Math.Min(Math.Max(Position, 0), Rows.Count - 1); _syncing = false; CurrentItem = Rows[Position].Item; }
            else if (i != Position) Position = i;
        }
        public override void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
        {
            if (index >= 0 && index < Rows.Count) Position = index;
            OnScrolledTo(index);
        }
    }

    // ジェスチャー
    public interface IGestureRecognizer { }
    public class GestureRecognizer : Element, IGestureRecognizer { }
    public class TappedEventArgs : EventArgs { public TappedEventArgs(object parameter) { Parameter = parameter; } public object Parameter { get; } }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BP.Of<TapGestureRecognizer, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<TapGestureRecognizer, object>(nameof(CommandParameter));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BP.Of<TapGestureRecognizer, int>(nameof(NumberOfTapsRequired), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler<TappedEventArgs> Tapped;
        public void SendTapped(View sender)
        {
            // NumberOfTapsRequired is ignored: every call counts as a complete gesture, whereas
            // MAUI waits for the required number of taps.
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class SwipedEventArgs : EventArgs
    {
        public SwipedEventArgs(object parameter, SwipeDirection direction) { Parameter = parameter; Direction = direction; }
        public object Parameter { get; } public SwipeDirection Direction { get; }
    }
    public sealed class SwipeGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty DirectionProperty = BP.Of<SwipeGestureRecognizer, SwipeDirection>(nameof(Direction));
        public static readonly BindableProperty CommandProperty = BP.Of<SwipeGestureRecognizer, ICommand>(nameof(Command));
        public SwipeDirection Direction { get => (SwipeDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public event EventHandler<SwipedEventArgs> Swiped;
        /// <summary>
        /// Direction is not compared with the direction argument. The command runs with a null
        /// parameter and no CanExecute check, where MAUI checks CanExecute before executing.
        /// </summary>
        public void SendSwiped(View sender, SwipeDirection direction) { Swiped?.Invoke(sender, new SwipedEventArgs(null, direction)); Command?.Execute(null); }
    }

    public class PinchGestureUpdatedEventArgs : EventArgs
    {
        public PinchGestureUpdatedEventArgs(GestureStatus status, double scale, Point origin) { Status = status; Scale = scale; ScaleOrigin = origin; }
        public double Scale { get; } public Point ScaleOrigin { get; } public GestureStatus Status { get; }
    }
    public sealed class PinchGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<PinchGestureUpdatedEventArgs> PinchUpdated;
        public void SendPinch(View sender, GestureStatus status, double scale, Point origin) => PinchUpdated?.Invoke(sender, new PinchGestureUpdatedEventArgs(status, scale, origin));
    }

    // メニュー
    public class BaseMenuItem : Element { }
    public class MenuItem : BaseMenuItem
    {
        public static readonly BindableProperty TextProperty = BP.Of<MenuItem, string>(nameof(Text));
        public static readonly BindableProperty CommandProperty = BP.Of<MenuItem, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<MenuItem, object>(nameof(CommandParameter));
        public static readonly BindableProperty IconImageSourceProperty = BP.Of<MenuItem, ImageSource>(nameof(IconImageSource));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public event EventHandler Clicked;
        public void SendClicked() { Clicked?.Invoke(this, EventArgs.Empty); if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter); }
    }
    public class ToolbarItem : MenuItem { }

    // OnPlatform（要素形式）
    [ContentProperty(nameof(Value))]
    public sealed class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }
    public sealed class ListStringTypeConverter : StringTypeConverter { protected override object Parse(string s) => s.Split(',').Select(x => x.Trim()).ToList(); }

    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        public IList<On> Platforms { get; } = new List<On>();
        public T Default { get; set; }
        public T Android { get; set; }
        public T iOS { get; set; }
        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            // Resolution always behaves as if running on Android. An On entry listing Android
            // wins. Otherwise, the Android property is used only when Platforms is empty. For
            // example, with a single iOS entry and Android set, Default is returned. The iOS
            // property is never used.
            var on = onPlatform.Platforms.FirstOrDefault(p => p.Platform?.Contains(Device.Android) == true);
            if (on != null) return (T)BindableObject.ConvertTo(on.Value, typeof(T));
            return onPlatform.Platforms.Count == 0 && onPlatform.Android != null ? onPlatform.Android : onPlatform.Default;
        }
    }
}
