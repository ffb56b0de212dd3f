/*
 * A .NET MAUI content view that holds a title string in a two-way bindable property, fills it from
 * the constructor, and exposes a fixed font size.
 */
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Views
{
    public partial class TokutenTitleView : ContentView
    {
        /// <summary>
        /// Defaults to an empty string, and the change callback does nothing.
        /// </summary>
        public static readonly BindableProperty productCouponNameProperty =
            BindableProperty.Create("productCouponName", typeof(string), typeof(TokutenTitleView), string.Empty, BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {});

        public string productCouponName {
            get { return (string)GetValue(productCouponNameProperty); }
            set { SetValue(productCouponNameProperty, value); }
        }

        /// <summary>
        /// Read-only and constant at 14.
        /// </summary>
        public double fontsize {
            get { return 14; }
        }

		public TokutenTitleView(string title)
		{
			InitializeComponent();
            // Runs after InitializeComponent, and is stored through the bindable property.
            this.productCouponName = title;
		}
    }
}
