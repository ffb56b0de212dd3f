/*
 * Shows a popup that lists the product categories found in the parent member card's selected
 * products and reopens the narrow-down page for the category the user taps. The constructor
 * attaches the parent MemberCardViewModel to a fresh NarrowCategoryViewModel, binds it, and asks
 * it to show the sub-categories for the current selection. NarrowCategoryModel.showSubCategory
 * builds that list from the parent's ProductListSelect and the database, adding a leading "すべて"
 * entry. A tap closes this popup, pushes NarrowDownPage with the chosen name and saves that name
 * in Settings.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using VallaTro.AppLog;
using VallaTro.Service;
using VallaTro.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VallaTro.UI.Pages;

public partial class NarrowCategory : PopupPage
{
    //ビューモデル
    public NarrowCategoryViewModel viewModel { get; set; }
    //選択中のカテゴリ名
    string clickedCategoryName;

    /// <summary>
    /// 絞り込みをするカテゴリ画面
    /// </summary>
    /// <param name="memberCardViewModel">親のMemberCardViewModel</param>
    /// <param name="categoryName">選択中のカテゴリ名</param>
    /// <param name="index">選択中のカテゴリindex</param>
    public NarrowCategory(MemberCardViewModel memberCardViewModel, string categoryName = "すべて", int index = 0)
    {
        InitializeComponent();
        SetupBackgroundColor();
        viewModel = NarrowCategoryViewModel.NewInstance();
        // The parent view model is attached before binding and before showSubCategory, so the list
        // is built against that parent's data.
        viewModel.memberCardViewModel = memberCardViewModel;
        BindingContext = viewModel;
        xListView.SeparatorColor = Color.FromArgb("#cccccc");
        viewModel.showSubCategory(categoryName, index);
    }

    private void SetupBackgroundColor()
    {
    }


    /// <summary>
    /// 選択したアイテムをタップしたとき
    /// </summary>
    private async void xListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        try
        {
            // Only a tap that left a selected row is handled; the selection is still cleared below
            // in every case.
            if (xListView.SelectedItem != null)
            {
                Log.Debug("index------>", e.ItemIndex.ToString());
                if (e.Item is NarrowCategoryItem itemSelected)
                {
                    clickedCategoryName = itemSelected.CategoryName;
                    itemSelected.IsShowSelectIcon = true;
                    // This popup is popped before NarrowDownPage is pushed, so the two popups are
                    // never open together.
                    await MopupService.Instance.PopAsync();

                    await MopupService.Instance.PushAsync(new NarrowDownPage(viewModel.memberCardViewModel, clickedCategoryName));

                    // The name is saved only after both navigation calls finish; if either throws,
                    // the catch runs and the setting keeps its old value.
                    Settings.SetSeletcCategoryName(clickedCategoryName);
                }
            }
            xListView.SelectedItem = null;
        }
        catch (Exception ex)
        {
            // The handler is async void, so errors are only logged and never reach the caller.
            Log.Debug($"{ex}");
        }
    }
}

/// <summary>
/// 絞り込み項の選択
/// </summary>
public class NarrowCategoryModel : BaseModel
{
    internal static NarrowCategoryViewModel NewViewModelInstance()
    {
        return new NarrowCategoryViewModel();
    }

    /// <summary>
    /// サブカテゴリーの表示
    /// </summary>
    /// <param name="viewModel">表示先のビューモデル</param>
    /// <param name="categoryname">選択中のカテゴリ名</param>
    /// <param name="index">選択中のカテゴリindex</param>
    public async void showSubCategory(NarrowCategoryViewModel viewModel, string categoryname, int index = 0)
    {
        try
        {
            // Sub-category values are collected from every selected product and then made
            // distinct, so each one is looked up in the database only once.
            List<string> SubCategore = new List<string>();
            foreach (LocationProduct locationProductdata in viewModel.memberCardViewModel.ProductListSelect)
            {
                SubCategore.Add(locationProductdata.Subcategory);
            }
            SubCategore = SubCategore.Distinct().ToList();

            List<NarrowCategoryItem> showGoryList = new();

            if (SubCategore.Count > 0)
            {
                foreach (var item2 in SubCategore)
                {
                    // Sub-categories with no parent category id are skipped.
                    int? categoryiditem = await App.DataBase.GetCategoryIdBysubCategoryID(item2);

                    if (categoryiditem != null)
                    {
                        var categoryitemname = await App.DataBase.GetCategoryNameById(categoryiditem.ToString());
                        // Several sub-categories can map to one category; only the first adds an
                        // entry. Example: A→3 and B→3 give a single entry for 3.
                        if (showGoryList.Exists(a => a.CategoryId == categoryiditem) == false)
                        {
                            showGoryList.Add(new NarrowCategoryItem
                            {
                                CategoryName = categoryitemname,
                                CategoryId = categoryiditem
                            });
                        }
                    }
                }
                NarrowCategoryItem ItemAll = new NarrowCategoryItem
                {
                    CategoryName = "すべて",
                };

                // The "すべて" entry has no CategoryId and is always put first.
                showGoryList.Insert(0, ItemAll);

                int selectedID = await App.DataBase.GetCategoryIdByName(categoryname);
                // CategoryId is null on "すべて", so it can't match here; when no category matches
                // the id, "すべて" is marked instead.
                NarrowCategoryItem i = showGoryList.Find(x => x.CategoryId == selectedID);
                if (i != null)
                {
                    i.IsShowSelectIcon = true;
                }
                else
                {
                    ItemAll.IsShowSelectIcon = true;
                }

                // The list is replaced only when there was at least one sub-category; with no
                // selected products the old list stays.
                viewModel.NarrowCategoryList = showGoryList;
            }
        }
        catch (Exception exc)
        {
            // Errors, including database failures, are passed to DBExceptionCheck with
            // PageID.Other, and the list is left unchanged.
            ExceptionCheck.DBExceptionCheck(exc, PageID.Other);
        }
    }
}
