/*
 * Shows a search results page for the given input text. The constructor creates and binds a view
 * model, puts the input in the keyword field and shows one of two result lists depending on that
 * input. setData then fills both lists with fixed entries. A tap hands closing the page to
 * whatever handler App.GetTransition supplies for the nested interface.
 */
using VallaTro.UI.Views;
using System.Collections.Generic;

namespace VallaTro.UI.Pages;

public partial class SearchResult : ContentPage
{
    public interface INewSearchResultTransition
    {
        void NewSearchResultClose();
    }

    public SearchResultViewModel viewModel { get; set; }

    public SearchResult(string inputText)
	{
		InitializeComponent();

        viewModel = SearchResultViewModel.NewInstance();
        BindingContext = viewModel;
        inputKeyWord.Text = inputText;

        // inputText must not be null, since Equals is called on it; exactly "1" selects the first
        // list, and any other text, empty included, selects the second.
        if (inputText.Equals("1"))
        {
            searchResultListViewOne.IsVisible = true;
            searchResultListViewTwo.IsVisible = false;
        }

        else
        {
            searchResultListViewOne.IsVisible = false;
            searchResultListViewTwo.IsVisible = true;
        }

        // Both lists are always filled regardless of input; only their visibility differs.
        setData();
    }

    public void setData()
    {
        viewModel.ResultList = new List<SearchResultViewModel.ShowSearchResultData>()
        {
            new SearchResultViewModel.ShowSearchResultData() { shohinn_name_one = "UCCコーヒー博物館", tokutenn_group = "レジャーランを見る"},
            new SearchResultViewModel.ShowSearchResultData() { shohinn_name_one = "上島珈琲【対象店舗】コメダ珈琲店", tokutenn_group = "カジュアルグルメを見る" },
            new SearchResultViewModel.ShowSearchResultData() { shohinn_name_one = "UCCコーヒー博物館", tokutenn_group = "レジャーランを見る"},
            new SearchResultViewModel.ShowSearchResultData() { shohinn_name_one = "上島珈琲【対象店舗】コメダ珈琲店", tokutenn_group = "カジュアルグルメを見る" },
        };

        viewModel.ResultListTwo = new List<SearchResultViewModel.ShowSearchResultDataTwo>()
        {
            new SearchResultViewModel.ShowSearchResultDataTwo() { shohinn_name_two = "UCCコーヒー博物館", tokutenn_group_one = "↳キャンペーン：UCCコーヒー博物館", tokutenn_group_two = "↳基本プラン：UCCコーヒー博物館" },
            new SearchResultViewModel.ShowSearchResultDataTwo() { shohinn_name_two = "UCCコーヒー博物館", tokutenn_group_one = "↳キャンペーン：UCCコーヒー博物館", tokutenn_group_two = "↳基本プラン：UCCコーヒー博物館"}
        };

    }

    void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // If no handler is returned, the null-conditional call makes the tap do nothing.
        App.GetTransition<INewSearchResultTransition>()?.NewSearchResultClose();
    }
}
