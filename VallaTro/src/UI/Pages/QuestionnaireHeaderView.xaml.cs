/*
 * Code-behind for a header view whose layout and controls are declared in XAML.
 */
namespace VallaTro.UI.Pages;

public partial class QuestionnaireHeaderView : ContentView
{
    public QuestionnaireHeaderView()
    {
      InitializeComponent();
    }

    private void CloseClick(object sender, TappedEventArgs e)
    {

    }
}
