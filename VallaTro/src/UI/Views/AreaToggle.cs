/*
 * Builds a tappable pill-shaped toggle in code: a Frame that wraps a horizontal stack of an
 * optional heart image and a label. Bindable properties push new values straight into those child
 * views through change callbacks. IsToggled recolors the background, border and text together. A
 * tap executes the bound Command with CommandParameter. The control never flips IsToggled itself,
 * so the owner must set selection.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VallaTro.UI.Views
{
    /// <summary>
    /// エリアバーの地域ボタン(選択中は色が反転する)
    /// </summary>
    public class AreaToggle : ContentView
    {
        /// <summary>
        /// The toggled state uses this one color for both background and border, so the border
        /// blends into the fill.
        /// </summary>
        private static readonly Color ToggledColor = Color.FromArgb("#1E8CC9");
        private static readonly Color NormalColor = Colors.White;
        private static readonly Color NormalTextColor = Color.FromArgb("#222222");
        private static readonly Color BorderColor = Color.FromArgb("#CCCCCC");

        /// <summary>
        /// Child views are created once in the constructor and kept, so the property callbacks can
        /// update them directly.
        /// </summary>
        private readonly Frame xFrame;
        private readonly Label xLabel;
        private readonly Image xLikeImage;

        /// <summary>
        /// The callback runs only when the value changes, so the label stays empty until Text is
        /// set to something other than null.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AreaToggle), default(string),
                propertyChanged: (b, o, n) => (b as AreaToggle).xLabel.Text = (string)n);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The callback does not fire for the default false, which is why the constructor also
        /// calls UpdateColor.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(AreaToggle), false,
                propertyChanged: (b, o, n) => (b as AreaToggle).UpdateColor());

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        /// <summary>
        /// The image starts hidden to match the false default, because no callback fires until the
        /// value changes.
        /// </summary>
        public static readonly BindableProperty IsShowLikeProperty =
            BindableProperty.Create(nameof(IsShowLike), typeof(bool), typeof(AreaToggle), false,
                propertyChanged: (b, o, n) => (b as AreaToggle).xLikeImage.IsVisible = (bool)n);

        /// <summary>
        /// お気に入り(ハート)アイコンを表示するか
        /// </summary>
        public bool IsShowLike
        {
            get { return (bool)GetValue(IsShowLikeProperty); }
            set { SetValue(IsShowLikeProperty, value); }
        }

        /// <summary>
        /// This property has no change callback. The tap handler reads Command and CommandParameter
        /// at tap time, so later rebinding takes effect.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AreaToggle), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(AreaToggle), null);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public AreaToggle()
        {
            xLabel = new Label { FontSize = 14, CharacterSpacing = 1, VerticalTextAlignment = TextAlignment.Center };
            xLikeImage = new Image { Source = "home_fav_on", WidthRequest = 14, HeightRequest = 14, IsVisible = false };

            var stack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 4 };
            // Adding the image first places the heart before the text in the stack.
            stack.Children.Add(xLikeImage);
            stack.Children.Add(xLabel);

            xFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 15,
                Padding = new Thickness(12, 6),
                Content = stack,
            };

            var tap = new TapGestureRecognizer();
            // A null Command makes the tap do nothing. The argument is CommandParameter as read at
            // the moment of the tap.
            tap.Tapped += (s, e) => Command?.Execute(CommandParameter);
            xFrame.GestureRecognizers.Add(tap);

            Content = xFrame;
            // Applies the untoggled colors right away; without this call the frame would show
            // default colors until IsToggled first changes.
            UpdateColor();
        }

        /// <summary>
        /// 選択状態に合わせて色を切り替える
        /// </summary>
        private void UpdateColor()
        {
            // When IsToggled is true, the frame is filled with ToggledColor and the text is white.
            // When false, it uses NormalColor, BorderColor and NormalTextColor.
            xFrame.BackgroundColor = IsToggled ? ToggledColor : NormalColor;
            xFrame.BorderColor = IsToggled ? ToggledColor : BorderColor;
            xLabel.TextColor = IsToggled ? Colors.White : NormalTextColor;
        }
    }
}
