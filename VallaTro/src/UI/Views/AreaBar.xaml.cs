/*
 * Builds a row of ten area toggles and keeps a single selected index that drives twelve boolean
 * toggle flags. The constructor loads the XAML and then fills xAreaStackLayout, putting first the
 * toggle whose index was last saved in preferences. Tapping a toggle runs ButtonCommand. It sets
 * SelectedIndex from the toggle's string parameter, saves it under SELECTED_AREA_INDEX, then
 * invokes the outer Command. Each change of SelectedIndex rewrites every IsToggled flag, so at
 * most one of them is true.
 */
using VallaTro.Data;
using VallaTro.Resx;
using VallaTro.UI.Views;

namespace VallaTro.UI.Views;

public partial class AreaBar : ContentView
{
    public AreaBar()
    {
        // InitializeComponent has to run before SetAreaList, because it assigns xAreaStackLayout,
        // which SetAreaList adds the toggles to.
        InitializeComponent();
        SetAreaList();
    }

    /// <summary>
    /// 지역(버퍼함) 리스트 화면 설정
    /// </summary>
    private void SetAreaList()
    {
        List<AreaToggle> list = new List<AreaToggle>();

        // Toggles get indices 0 to 9. The CommandParameter carries the zero-based index as a
        // string, while the text key and the flag name use i + 1.
        for (int i = 0; i < 10; i++)
        {
            AreaToggle toggle = new AreaToggle()
            {
                Command = ButtonCommand,
                CommandParameter = $"{i}",
                Margin = new Thickness(2, 15, 2, 0),
            };

            // The text is looked up through Translator.Instance's indexer with the keys "area1" to
            // "area10", so the labels follow whatever that indexer returns.
            toggle.SetBinding(AreaToggle.TextProperty, new Binding($"[area{i + 1}]", source: Translator.Instance));
            // This binding gives only a path, such as "IsToggled1", and no source, so it resolves
            // against the toggle's binding context.
            toggle.SetBinding(AreaToggle.IsToggledProperty, $"{nameof(AreaToggle.IsToggled)}{i + 1}");

            // The preference defaults to 0 when it is unset. For example, a saved 3 produces the
            // order 3, 0, 1, 2, 4, …, 9. A saved value outside 0 to 9 moves nothing, and the order
            // stays 0 to 9.
            if (Preferences.Get("SELECTED_AREA_INDEX", 0) == i)
            {
                list.Insert(0, toggle);
            }
            else
            {
                list.Add(toggle);
            }
        }

        // Children are added only after the whole list is ordered, since the Insert(0) step can
        // reorder it up to the last iteration.
        foreach (var item in list)
        {
            xAreaStackLayout.Children.Add(item);
        }
    }


    /// <summary>
    /// The default of 10 matches IsToggled11 being the only flag that defaults to true. The
    /// callback runs only when the value changes. Index 4, for example, sets IsToggled5 true and
    /// all the others false. Any index outside 0 to 11 leaves every flag false.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty
        = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(AreaBar), 10, BindingMode.TwoWay, null, (b, o, n) =>
        {
            var areaBar = b as AreaBar;
            int index = (int)n;

            areaBar.IsToggled1 = index == 0;
            areaBar.IsToggled2 = index == 1;
            areaBar.IsToggled3 = index == 2;
            areaBar.IsToggled4 = index == 3;
            areaBar.IsToggled5 = index == 4;
            areaBar.IsToggled6 = index == 5;
            areaBar.IsToggled7 = index == 6;
            areaBar.IsToggled8 = index == 7;
            areaBar.IsToggled9 = index == 8;
            areaBar.IsToggled10 = index == 9;
            areaBar.IsToggled11 = index == 10;
            areaBar.IsToggled12 = index == 11;
        });
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public static readonly BindableProperty IsToggled1Property
        = BindableProperty.Create(nameof(IsToggled1), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled1
    {
        get => (bool)GetValue(IsToggled1Property);
        set => SetValue(IsToggled1Property, value);
    }

    public static readonly BindableProperty IsToggled2Property
        = BindableProperty.Create(nameof(IsToggled2), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled2
    {
        get => (bool)GetValue(IsToggled2Property);
        set => SetValue(IsToggled2Property, value);
    }

    public static readonly BindableProperty IsToggled3Property
        = BindableProperty.Create(nameof(IsToggled3), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled3
    {
        get => (bool)GetValue(IsToggled3Property);
        set => SetValue(IsToggled3Property, value);
    }

    public static readonly BindableProperty IsToggled4Property
        = BindableProperty.Create(nameof(IsToggled4), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled4
    {
        get => (bool)GetValue(IsToggled4Property);
        set => SetValue(IsToggled4Property, value);
    }

    public static readonly BindableProperty IsToggled5Property
        = BindableProperty.Create(nameof(IsToggled5), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled5
    {
        get => (bool)GetValue(IsToggled5Property);
        set => SetValue(IsToggled5Property, value);
    }

    public static readonly BindableProperty IsToggled6Property
        = BindableProperty.Create(nameof(IsToggled6), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled6
    {
        get => (bool)GetValue(IsToggled6Property);
        set => SetValue(IsToggled6Property, value);
    }

    public static readonly BindableProperty IsToggled7Property
        = BindableProperty.Create(nameof(IsToggled7), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled7
    {
        get => (bool)GetValue(IsToggled7Property);
        set => SetValue(IsToggled7Property, value);
    }

    public static readonly BindableProperty IsToggled8Property
        = BindableProperty.Create(nameof(IsToggled8), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled8
    {
        get => (bool)GetValue(IsToggled8Property);
        set => SetValue(IsToggled8Property, value);
    }

    public static readonly BindableProperty IsToggled9Property
        = BindableProperty.Create(nameof(IsToggled9), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled9
    {
        get => (bool)GetValue(IsToggled9Property);
        set => SetValue(IsToggled9Property, value);
    }

    public static readonly BindableProperty IsToggled10Property
        = BindableProperty.Create(nameof(IsToggled10), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled10
    {
        get => (bool)GetValue(IsToggled10Property);
        set => SetValue(IsToggled10Property, value);
    }

    /// <summary>
    /// This is the only flag that defaults to true, matching SelectedIndex's default of 10.
    /// </summary>
    public static readonly BindableProperty IsToggled11Property
        = BindableProperty.Create(nameof(IsToggled11), typeof(bool), typeof(AreaBar), true, BindingMode.TwoWay);
    public bool IsToggled11
    {
        get => (bool)GetValue(IsToggled11Property);
        set => SetValue(IsToggled11Property, value);
    }

    public static readonly BindableProperty IsToggled12Property
        = BindableProperty.Create(nameof(IsToggled12), typeof(bool), typeof(AreaBar), false, BindingMode.TwoWay);
    public bool IsToggled12
    {
        get => (bool)GetValue(IsToggled12Property);
        set => SetValue(IsToggled12Property, value);
    }

    public static readonly BindableProperty CommandProperty
        = BindableProperty.Create(nameof(Command), typeof(Command), typeof(AreaBar), null, BindingMode.TwoWay);
    public Command Command
    {
        get => (Command)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public static readonly BindableProperty CommandParameterProperty
        = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(AreaBar), null, BindingMode.TwoWay);
    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    /// <summary>
    /// The getter builds a new Command on every access, so each toggle created in SetAreaList holds
    /// its own instance.
    /// </summary>
    public Command ButtonCommand => new Command((obj) =>
    {
        // obj is the toggle's CommandParameter string "0" to "9". int.Parse throws on any
        // non-numeric string.
        SelectedIndex = int.Parse(obj as string);
        // The value is saved after the assignment, so the next AreaBar that is constructed puts
        // this toggle first.
        Preferences.Set("SELECTED_AREA_INDEX", SelectedIndex);

        // The outer command receives this control's own CommandParameter, not the tapped index. It
        // is skipped when no Command is set.
        Command?.Execute(CommandParameter);
    });
}
