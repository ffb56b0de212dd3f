/*
 * Content view that shows one of two texts and a rotation angle depending on a toggled flag.
 * IsToggled, Text and ToggledText are bindable properties. Their change callbacks keep the plain
 * DisplayText and ImageRotationX properties in step and raise change notifications that bindings
 * can follow. Text updates DisplayText only while untoggled, and ToggledText only while toggled,
 * so the shown text comes from the side matching the current state. The Command property flips
 * IsToggled, which runs the same toggle callback.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToggleTextView : ContentView
    {
        /// <summary>
        /// Backing fields for DisplayText and ImageRotationX, kept outside the bindable-property
        /// store.
        /// </summary>
        private string _DisplayText;
        private double _ImageRotationX;
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(
                propertyName: nameof(IsToggled),
                returnType: typeof(bool),
                declaringType: typeof(ToggleTextView),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: IsToggledPropertyChanged);

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set
            {
                SetValue(IsToggledProperty, value);
            }
        }

        private static void IsToggledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ttv = bindable as ToggleTextView;

            // Reads the property rather than newValue; both hold the new state here. When toggled,
            // it shows ToggledText with 180 degrees rotation; otherwise it shows Text with 0.
            if (ttv.IsToggled)
            {
                ttv.DisplayText = ttv.ToggledText;
                ttv.ImageRotationX = 180;
            }
            else
            {
                ttv.DisplayText = ttv.Text;
                ttv.ImageRotationX = 0;
            }
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: nameof(Text),
                returnType: typeof(string),
                declaringType: typeof(ToggleTextView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: TextPropertyChanged);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ttv = bindable as ToggleTextView;

            // A Text change while toggled is stored but not shown until IsToggled turns false
            // again.
            if (!ttv.IsToggled)
            {
                ttv.DisplayText = (string)newValue;
            }
        }

        public static readonly BindableProperty ToggledTextProperty =
            BindableProperty.Create(
                propertyName: nameof(ToggledText),
                returnType: typeof(string),
                declaringType: typeof(ToggleTextView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: ToggledTextPropertyChanged);

        public string ToggledText
        {
            get { return (string)GetValue(ToggledTextProperty); }
            set { SetValue(ToggledTextProperty, value); }
        }

        private static void ToggledTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ttv = bindable as ToggleTextView;

            // Likewise, a ToggledText change shows only while toggled; while untoggled it waits
            // for the next toggle.
            if (ttv.IsToggled)
            {
                ttv.DisplayText = (string)newValue;
            }
        }

        public Command Command
        {
            get
            {
                // Each read builds a new Command whose action inverts IsToggled and ignores its
                // argument. The IsToggled change callback then swaps the text and the rotation.
                return new Command((args) =>
                {
                    IsToggled = !IsToggled;
                });
            }
        }

        /// <summary>
        /// Stays null until Text, ToggledText or the toggle state first changes, since default
        /// values alone fire no callback.
        /// </summary>
        public string DisplayText
        {
            get { return _DisplayText; }
            set
            {
                _DisplayText = value;
                OnPropertyChanged(nameof(DisplayText));
            }
        }

        public double ImageRotationX
        {
            get { return _ImageRotationX; }
            set
            {
                _ImageRotationX = value;
                OnPropertyChanged(nameof(ImageRotationX));
            }
        }
        public ToggleTextView()
        {
            InitializeComponent();
        }
    }
}
