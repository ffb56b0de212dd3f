/*
 * Displays a category name and an optional select icon in a list row. The cell copies both values
 * from a NarrowCategoryItem whenever its binding context changes, and on two iOS device models it
 * widens the icon's right margin.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using VallaTro.Models;
using VallaTro.Resx;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NarrowCategoryCell : ViewCell
    {
        /// <summary>
        /// DeviceInfo.Model is compared against these two identifiers on iOS only. A match sets a
        /// right margin of 23 on the select icon.
        /// </summary>
        private const string iPhoneXsMaxmodel1 = "iPhone11,4";
        private const string iPhoneXsMaxmodel2 = "iPhone11,6";
        public NarrowCategoryCell()
        {
            InitializeComponent();
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                var model = DeviceInfo.Model;
                if (model == iPhoneXsMaxmodel1 || model == iPhoneXsMaxmodel2)
                {
                    this.xselectIcon.Margin = new Thickness(0, 0, 23, 0);
                }
            }
        }

        /// <summary>
        /// This property defaults to false and has no change callback. OnBindingContextChanged sets
        /// the icon's visibility from the item, not from this property.
        /// </summary>
        public bool ShowSelectIcon
        {
            get
            {
                return (bool)(GetValue(ShowSelectIconProperty));
            }
            set
            {
                SetValue(ShowSelectIconProperty, value);
            }
        }
        public static readonly BindableProperty ShowSelectIconProperty =
            BindableProperty.Create(nameof(ShowSelectIcon), typeof(bool), typeof(NarrowCategoryCell), defaultValue: false, defaultBindingMode: BindingMode.OneWay, propertyChanged: null);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other context, including null, leaves the label and icon as they were last set.
            if (BindingContext is NarrowCategoryItem item)
            {
                xcategoryName.Text = item.CategoryName;
                xselectIcon.IsVisible = item.IsShowSelectIcon;
            }
        }

        
    }
}
