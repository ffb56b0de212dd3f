/*
 * Toolbar content view showing a subtitle label and an optional right-side button that runs a
 * bindable command. LblSubTitle pushes each new value straight into the lblSubTitle label. The
 * binding-context override copies the subtitle again, so the label matches even when no change
 * callback has run. RightImageSource drives RightButtonVisible, which is true only for a non-blank
 * source. A tap on the right button executes Command with CommandParameter.
 */
using System;

using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace VallaTro.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleToolbar : ContentView
    {

        /// <summary>
        /// The change callback writes the new subtitle directly to the named label rather than
        /// relying on a XAML binding.
        /// </summary>
        public static readonly BindableProperty LblSubTitleProperty =
            BindableProperty.Create(
                propertyName: nameof(LblSubTitle),
                returnType: typeof(string),
                declaringType: typeof(SimpleToolbar),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (b, o, n) => { (b as SimpleToolbar).lblSubTitle.Text = (string)n; });

        public string LblSubTitle
        {
            get { return (string)GetValue(LblSubTitleProperty); }
            set { SetValue(LblSubTitleProperty, value); }
        }

        /// <summary>
        /// The callback reassigns the property through its CLR setter. Storing the same value again
        /// changes nothing, but the setter then raises a notification so bindings re-read
        /// RightButtonVisible.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty =
            BindableProperty.Create(
                propertyName: nameof(RightImageSource),
                returnType: typeof(string),
                declaringType: typeof(SimpleToolbar),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as SimpleToolbar).RightImageSource = (string)n;
                });
        public string RightImageSource
        {
            get { return (string)GetValue(RightImageSourceProperty); }
            set { 
                SetValue(RightImageSourceProperty, value);
                OnPropertyChanged(nameof(RightButtonVisible));
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Re-applies the current subtitle to the label whenever a non-null context arrives; a
            // null context leaves the label untouched.
            if (BindingContext != null)
            {
                lblSubTitle.Text = LblSubTitle;
            }

            
        }

        public bool RightButtonVisible
        {
            get
            {
                // Null, empty or whitespace-only sources hide the button; for example "  " gives
                // false.
                return !string.IsNullOrWhiteSpace(RightImageSource);
            }
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // Nothing happens when no command is bound; otherwise the bound parameter is passed
            // through, even when it is null.
            if (Command != null)
                Command?.Execute(CommandParameter);
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(ICommand),
                typeof(SimpleToolbar),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }

            set { SetValue(CommandProperty, value); }
        }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                nameof(CommandParameter),
                typeof(object),
                typeof(SimpleToolbar),
                defaultValue: default(object),
                defaultBindingMode: BindingMode.OneWay);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }

            set { SetValue(CommandParameterProperty, value); }
        }

        public SimpleToolbar()
        {
            InitializeComponent();
        }
    }
}
