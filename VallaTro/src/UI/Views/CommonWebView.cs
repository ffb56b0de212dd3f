/*
 * Extends WebView with a bindable PageTitle whose getter returns a single space in place of a null
 * or empty title.
 */
namespace VallaTro.UI.Views;

public class CommonWebView : WebView
{
    public delegate void OnReceivedErrorDelege(string error);
    public OnReceivedErrorDelege OnReceivedError;
    public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(
        propertyName: nameof(PageTitle),
        returnType: typeof(string),
        declaringType: typeof(CommonWebView),
        defaultValue: default(string),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: (b, o, n) => ((CommonWebView)b).PageTitle = (string)n
    );
    public string PageTitle
    {
        get
        {
            string titleVal = (string)GetValue(PageTitleProperty);
            if (!string.IsNullOrEmpty(titleVal))
            {
                return titleVal;
            }
            else
            {
                // An unset or empty title reads back as " ", so this getter never hands null to
                // its callers.
                return " ";

            }
        }
        set
        {
            SetValue(PageTitleProperty, value);
        }
    }


    public CommonWebView()
    {
        this.Navigated += OnNavigatedEventHandler;
    }

    public void OnNavigatedEventHandler(object? sender, EventArgs e)
    {
 
    }
}
