/*
 * Shows a popup header with a bindable title and a close button that pops the top Mopups page and
 * then broadcasts an update message.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Devices;
using Mopups.Services;

namespace VallaTro.UI.Views;

public partial class FliterHeaderView : ContentView
{
    const string iPhoneXsMaxmodel1 = "iPhone11,4";
    const string iPhoneXsMaxmodel2 = "iPhone11,6";

    public FliterHeaderView()
    {
        InitializeComponent();
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            string model = DeviceInfo.Model;
            if (model == iPhoneXsMaxmodel1 || model == iPhoneXsMaxmodel2)
            {
                // Only the two iOS model identifiers above get the extra 24-unit right margin on
                // the close button.
                xCrossBtn.Margin = new Thickness(0, 0, 24, 0);
            }
        }
    }

    /// <summary>
    /// Each change copies the new value into the tittle label's text, so the label tracks the
    /// property.
    /// </summary>
    public static readonly BindableProperty TittleProperty =
     BindableProperty.Create(
           propertyName: "Tittle",
           returnType: typeof(string),
           declaringType: typeof(FliterHeaderView),
           defaultValue: default(string),
           defaultBindingMode: BindingMode.TwoWay,
           propertyChanged: (b, o, n) =>
           {
               (b as FliterHeaderView).tittle.Text = (string)n;
           });


    public string Tittle
    {
        get { return (string)GetValue(TittleProperty); }
        set { SetValue(TittleProperty, value); }
    }

    public async void CloseClick(object sender, EventArgs e)
    {
        await MopupService.Instance.PopAsync();
        // Sent only after the pop finishes.
        MessagingCenter.Send(this, MessengerKeys.SELECTED_DISTRICTE_UPDATE);
    }
}
