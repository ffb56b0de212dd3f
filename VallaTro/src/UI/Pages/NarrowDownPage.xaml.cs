/*
 * Popup page that narrows down a member card list by category. The constructor wires a new view
 * model to the given member card view model and category name, then logs two analytics events. A
 * tap looks up the category's index, checking subcategories when the first lookup gives 0. It then
 * closes this popup and opens a NarrowCategory popup for that index.
 */
using VallaTro.AppLog;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using Microsoft.Maui.Animations;
using Easing = Microsoft.Maui.Easing;
using System;

namespace VallaTro.UI.Pages;

public partial class NarrowDownPage : PopupPage
{
    const string show_narrow_down = "NEI01_さらに絞り込む";
    const string event_PV_category_search_results_filter = "PV_category_search_results_filter";

    public NarrowDownViewModel viewModel { get; set; }
    public NarrowDownPage(MemberCardViewModel memberCardViewModel, string name = "すべて")
    {
        InitializeComponent();
        SetupBackgroundColor();
        viewModel = NarrowDownViewModel.NewInstance();
        BindingContext = viewModel;
        viewModel.memberCardViewModel = memberCardViewModel;
        viewModel.SelectCategoryName = name;
        // Each call sends its event to only one channel: this one to Firebase, the next to Braze
        // as a custom event.
        DebugLogSend.Log(show_narrow_down, null, MethodBraze.empty, MethodFirebase.logEvent);
        DebugLogSend.Log(event_PV_category_search_results_filter, null, MethodBraze.logCustomEvent, MethodFirebase.empty);
    }

    void SetupBackgroundColor()
    {
    }

    /// <summary>
    /// Because the handler is async void, its exceptions could not reach a caller, so they are
    /// caught and logged here.
    /// </summary>
    private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
    {
        try
        {
            var index = await viewModel.GetIndex(viewModel.SelectCategoryName);
            if (index == 0)
            {
                index = await viewModel.GetSubCategoryIndex(viewModel.SelectCategoryName);
            }
            // The popup is closed before the next one is pushed, so the two are never stacked.
            await MopupService.Instance.PopAsync(true);
            // -1 falls back to the constructor's default name with index 0.
            if (index == -1)
            {
                await MopupService.Instance.PushAsync(new NarrowCategory(viewModel.memberCardViewModel, "すべて", 0), true);
                return;
            }

            await MopupService.Instance.PushAsync(new NarrowCategory(viewModel.memberCardViewModel, viewModel.SelectCategoryName, index), true);
        }
        catch (Exception ex)
        {
            Log.Debug($"{ex}");
        }
    }
}
