/*
 * Shows a popup for narrowing category search results: the constructor wraps the given
 * search-result view model and narrow-down conditions in a new CategorySearchViewModel, binds it
 * to the page and logs the page view. Area, district and subcategory taps each push a
 * CategorySelectAreaPage popup given that same view model, in differing modes, and coupon taps are
 * forwarded to it.
 */
using Mopups.Pages;
using Mopups.Services;
using VallaTro.AppLog;
using System;
using System.Linq;

namespace VallaTro.UI.Pages;

public partial class CategorySearchPage : PopupPage
{
	private const string PV_category_search_results_filter = "PV_category_search_results_filter";//PV_カテゴリ検索結果_絞り込み

	private const string PV_category_search_results_filter_show = "CAT02_さらに絞り込む";//CAT02_さらに絞り込む

	public CategorySearchViewModel viewModel { get; set; }
    public CategorySearchPage(CAT02_SearchResultPageViewModel dataViewModel, NarrowDownConditions narrowDownConditions)
	{
		InitializeComponent();
        viewModel = CategorySearchViewModel.NewInstance();
        viewModel.narrowDownConditions = narrowDownConditions;
        viewModel.dataViewModel = dataViewModel;
        this.BindingContext = viewModel;
		// Each of these two events goes to one analytics target only: this one to Firebase, the
		// next to Braze as a custom event.
		DebugLogSend.Log(PV_category_search_results_filter_show, null, MethodBraze.empty, MethodFirebase.logEvent);
		DebugLogSend.Log(PV_category_search_results_filter, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
    }

    private async void CategorySelectArea_Tapped(object sender, EventArgs e)
    {
		await MopupService.Instance.PushAsync(new CategorySelectAreaPage(viewModel, SubCategoryMode.KenSelect));

    }

    private async void CategorySelectDistrict_Tapped(object sender, EventArgs e)
    {
        //日本を選ぶ時、選択エリアに入ることができません
		if(viewModel.SelectKenName!= "すべて")
		{
			await MopupService.Instance.PushAsync(new CategorySelectAreaPage(viewModel));
		}
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Area data is reloaded each time the page appears, after the base handling has run.
        await viewModel.getArea();
    }


    private async void CategorySelectSub_Tapped(object sender, EventArgs e)
    {
		try
		{
			// Categories whose ID is in the gourmet code list open the gourmet mode, and all
			// others get the plain subcategory mode.
			if (Constants.Gourmet_cd.Contains(viewModel.dataViewModel.CategoryItem.CategoryID))
			{

				await MopupService.Instance.PushAsync(new CategorySelectAreaPage(viewModel, SubCategoryMode.CategotyGuRuMeiSelect));
			}
			else
			{

				await MopupService.Instance.PushAsync(new CategorySelectAreaPage(viewModel, SubCategoryMode.SubCategorySelect));
			}
		}
		catch (Exception ex)  
		{
			// Any failure here is only written to the debug log, so the tap then shows nothing.
			Log.Debug($"{ex}");
		}

    }
     private void RigthAwayCouponClicked(object sender, EventArgs e)
    {
        viewModel.RigthAwayCouponClicked();
    }
    private void OnlyReceptionCouponClicked(object sender, EventArgs e)
    {
        viewModel.OnlyReceptionCouponClicked();
    }
}
