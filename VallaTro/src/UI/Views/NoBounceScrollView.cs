/*
 * Declares a ScrollView subtype that adds no members of its own.
 */
namespace VallaTro.UI.Views;

public class NoBounceScrollView : ScrollView
{ 
}
