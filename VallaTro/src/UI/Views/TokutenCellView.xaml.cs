/*
 * Builds a cell view from a Tokuten by joining its age class (full-width characters narrowed by
 * ToDBC), product category and period into one space-separated label, and copying its formatted
 * text. It then sizes the label column: hidden at zero width when the label is empty, otherwise
 * chosen from the measured label width as described at the measuring step.
 */
using VallaTro.Models.TeldaVo;
using VallaTro.Service;

namespace VallaTro.UI.Views;

public partial class TokutenCellView : ContentView
{
    public static readonly BindableProperty AgeShouhinKbnKikanProperty =
        BindableProperty.Create("AgeShouhinKbnKikan", typeof(string), typeof(TokutenCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
            });

    public static readonly BindableProperty tokutenStringProperty =
        BindableProperty.Create("tokutenString", typeof(FormattedString), typeof(TokutenCellView), new FormattedString(), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
            });

    public static readonly BindableProperty GridWidthProperty =
        BindableProperty.Create("GridWidth", typeof(GridLength), typeof(TokutenCellView), new GridLength(84), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
            });

    /// <summary>
    /// Lower bound for the label column width; it matches the default of GridWidthProperty.
    /// </summary>
    private double min = 84;

    public TokutenCellView(Tokuten tokuten)
    {
        InitializeComponent();
        char space = ' ';
        string DbcAgeString = ToDBC(tokuten.Vc_tokuten_age_class);
        if (!string.IsNullOrEmpty(DbcAgeString))
        {
            AgeShouhinKbnKikan += DbcAgeString;
        }

        string? syohinStr = tokuten.Vc_tokuten_shouhin_kbn;

        if (!string.IsNullOrEmpty(syohinStr))
        {
            // The space is added even when the age part was empty, so the label can start with a
            // space.
            AgeShouhinKbnKikan += space + syohinStr;
        }

        string?AgeStrKikan = tokuten.Vc_tokuten_kikan;
        if (!string.IsNullOrEmpty(AgeStrKikan))
        {
            AgeShouhinKbnKikan += space + AgeStrKikan;
        }

        tokutenString = tokuten.tokutenString;

        if (string.IsNullOrEmpty(AgeShouhinKbnKikan))
        {
            xAgeCol.IsVisible = false;
            GridWidth = 0;
        }
        else
        {
            // Label width at size 14 plus 20 of padding. For example, text measuring 50 gives 70,
            // which is below min, so the column gets 84; if the label is wider than the tokuten
            // text, the column takes a star share, otherwise its exact width.
            float length = DependencyService.Get<ICalculateTextWidth>().calculateWidth
                (AgeShouhinKbnKikan, 14f) + 20;
            // Measures the ToString result of the formatted text, which is used only for the
            // comparison with the label width.
            float tokutenWidth = DependencyService.Get<ICalculateTextWidth>().calculateWidth
                ($"{tokutenString}", 14f);
            if (length < min)
            {
                GridWidth= (GridLength)min;
            }
            else if (length > tokutenWidth )
            {
                GridWidth = GridLength.Star;
            }
            else
            {
                GridWidth = length;
            }

        }
        this.ForceLayout();
    }

    public static string ToDBC(string input)
    {
        // Null or empty input yields an empty string, so the emptiness checks in the constructor
        // behave the same for both.
        if (string.IsNullOrEmpty(input))
        {
            return "";
        }
        else {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // U+3000, the ideographic space, becomes an ASCII space.
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                }
                else if (c[i] > 65280 && c[i] < 65375)
                {
                    // Full-width forms U+FF01 to U+FF5E map to ASCII by subtracting 0xFEE0; for
                    // example, full-width A (65313) becomes 65.
                    c[i] = (char)(c[i] - 65248);
                }
            }

            return new string(c);
        }
    }

    public string AgeShouhinKbnKikan
    {
        get => (string)GetValue(AgeShouhinKbnKikanProperty);
        set => SetValue(AgeShouhinKbnKikanProperty, value);
    }

    public FormattedString tokutenString
    {
        get => (FormattedString)GetValue(tokutenStringProperty);
        set => SetValue(tokutenStringProperty, value);
    }
    public GridLength GridWidth
    {
        get => (GridLength)GetValue(GridWidthProperty);
        set => SetValue(GridWidthProperty, value);
    }
    public double fontsize => 16;


}
