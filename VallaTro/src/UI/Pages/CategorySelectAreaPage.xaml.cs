/*
 * A popup page for choosing an area, category or subcategory row. Each constructor builds a fresh
 * view model, copies AreaDic and the shared CategorySearchViewModel into it, shows the busy
 * overlay and indicator, then calls updateData with showUI as a callback. In single-pick modes a
 * tapped row writes its index back to the search view model and is confirmed at once through
 * SelectButtonClick. In CategotyGuRuMeiSelect mode taps only toggle row icons, and the visible
 * Button confirms.
 */
using System;
using Mopups.Services;
using VallaTro.UI.Views;
using VallaTro.Resx;

namespace VallaTro.UI.Pages;

public partial class CategorySelectAreaPage : Mopups.Pages.PopupPage
{
    private string clickedCategoryName;
    public CategorySelectAreaViewModel viewModel { get; set; }
    /// <summary>
    /// Starts at the given index, passes true where the other constructor passes false, and is the
    /// only constructor that subscribes to district updates.
    /// </summary>
    public CategorySelectAreaPage(CategorySearchViewModel categorySearchViewModel, SubCategoryMode subCategoryMode, int index = 0)
    {
        InitializeComponent();
        
        viewModel = CategorySelectAreaViewModel.NewInstance();
        this.BindingContext = viewModel;

        viewModel.IsIndicatorActive = true;

        viewModel.AreaDic = categorySearchViewModel.AreaDic;

        viewModel.selectMode = subCategoryMode;
        viewModel.categorySearchViewModel = categorySearchViewModel;

        xListView.SeparatorColor = Microsoft.Maui.Graphics.Color.FromArgb("#cccccc");

        SetSelectButtonIsShow();
        viewModel.updateData(index, showUI, true);

        // Each SELECTED_DISTRICTE_UPDATE message from a FliterHeaderView rechecks the district
        // label.
        Microsoft.Maui.Controls.MessagingCenter.Subscribe<FliterHeaderView>(this, MessengerKeys.SELECTED_DISTRICTE_UPDATE, (sender) =>
        {
            updateSelectDistrictName();
        });
    }
    /// <summary>
    /// Always area mode, starting from the district index already stored on the search view model.
    /// </summary>
    public CategorySelectAreaPage(CategorySearchViewModel categorySearchViewModel)
    {
        InitializeComponent();

        viewModel = CategorySelectAreaViewModel.NewInstance();
        this.BindingContext = viewModel;

        viewModel.IsIndicatorActive = true;

        viewModel.AreaDic = categorySearchViewModel.AreaDic;

        viewModel.selectMode = SubCategoryMode.AreaSelect;
        viewModel.categorySearchViewModel = categorySearchViewModel;

        xListView.SeparatorColor = Microsoft.Maui.Graphics.Color.FromArgb("#cccccc");

        SetSelectButtonIsShow();
        viewModel.updateData(categorySearchViewModel.selectDistrictIndex, showUI, false);
    }

    /// <summary>
    /// Acts only when the district index is 0: it sets the translated no-area label and clears
    /// District_cd to 0. Any other index is left as it is.
    /// </summary>
    public void updateSelectDistrictName()
    {
        if( viewModel.categorySearchViewModel.selectDistrictIndex == 0)
        {
            viewModel.categorySearchViewModel.SelectDistrictName = Resx.Translator.Instance["no_selected_area"];
            viewModel.categorySearchViewModel.narrowDownConditions.District_cd = 0;
        }
    }

    /// <summary>
    /// Only CategotyGuRuMeiSelect turns the select button on. Other modes keep the view model's
    /// existing SelectIsShow value.
    /// </summary>
    private void SetSelectButtonIsShow()
    {
        if(viewModel.selectMode == SubCategoryMode.CategotyGuRuMeiSelect)
        {
            viewModel.SelectIsShow = true;
        }
    }

    /// <summary>
    /// Handed to updateData. It hides the overlay and clears the indicator that both constructors
    /// switched on.
    /// </summary>
    public void showUI() {
        xblock.IsVisible = false;
        viewModel.IsIndicatorActive = false;
    }

    private async void xListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            if(viewModel.selectMode != SubCategoryMode.CategotyGuRuMeiSelect)
            {
                if (xListView.SelectedItem != null)
                {
                    var index = e.ItemIndex;
                    AppLog.Log.Debug("index------>", index.ToString());
                    if (e.Item is NarrowCategoryItem tappedItem)
                    {
                        clickedCategoryName = tappedItem.CategoryName;

                        // CategorySelect resets the district to 0. AreaSelect stores the tapped
                        // row, so tapping the third row stores 2. SubCategorySelect changes
                        // neither.
                        if (viewModel.selectMode == SubCategoryMode.CategorySelect)
                        {
                            viewModel.categorySearchViewModel.selectDistrictIndex = 0;
                        }
                        else if (viewModel.selectMode == SubCategoryMode.AreaSelect)
                        {
                            viewModel.categorySearchViewModel.selectDistrictIndex = index;
                        }

                        tappedItem.IsShowSelectIcon = true;

                        await viewModel.updateData(index, showUI, false);
                    }
                }
                xListView.SelectedItem = null;

                // These three modes confirm right after the tap. The check also runs when
                // SelectedItem was null.
                if (viewModel.selectMode == SubCategoryMode.CategorySelect || viewModel.selectMode == SubCategoryMode.AreaSelect || viewModel.selectMode == SubCategoryMode.SubCategorySelect)
                {
                    viewModel.SelectButtonClick();
                    return;
                }
            }
            else
            { 
                if (xListView.SelectedItem != null)
                {
                    var index = e.ItemIndex;
                    if (e.Item is NarrowCategoryItem tappedItem)
                    {
                        clickedCategoryName = tappedItem.CategoryName;
                        // Multi-pick mode flips the row's icon on each tap, so tapping a row twice
                        // deselects it.
                        tappedItem.IsShowSelectIcon = !tappedItem.IsShowSelectIcon;
                    }

                    await viewModel.updateData(index, showUI, false);
                }
                xListView.SelectedItem = null;
            }

        }
        catch (System.Exception exc)
        {
            // The handler is async void, so an exception would not reach any caller. It is logged
            // here instead.
            AppLog.Log.Debug($"{exc}", "xListView_ItemTapped");
        }
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        viewModel.SelectButtonClick();
    }
}
