/*
 * Declares two text-measuring calls: a float width for a font size, and a double size bounded by
 * width and font name.
 */
namespace VallaTro.Service
{
    /// <summary>
    /// 文字列の表示サイズ計算
    /// </summary>
    public interface ICalculateTextWidth
    {
        float calculateWidth(string text, float fontSize);
        double MeasureTextSize(string text, double width, int fontSize, string fontName);
    }
}
