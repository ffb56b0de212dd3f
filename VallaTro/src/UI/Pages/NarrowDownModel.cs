/*
 * Turns category and sub-category names into database ids for the narrow-down page. The two index
 * methods catch any error, log it, and fall back to 0. The three string methods give the id as
 * text and let database exceptions reach their caller.
 */
using VallaTro.AppLog;
using System;
using System.Threading.Tasks;

namespace VallaTro.UI.Pages;

/// <summary>
/// 絞り込み画面のモデル
/// </summary>
public class NarrowDownModel : BaseModel
{
    internal static NarrowDownViewModel NewViewModelInstance()
    {
        return new NarrowDownViewModel();
    }

    /// <summary>
    /// カテゴリIDを取得
    /// </summary>
    public async Task<int> GetIndex(string SelectCategoryName)
    {
        try
        {
            // On an error this returns 0, so a caller can't tell a failed lookup from an id of 0.
            return await App.DataBase.GetCategoryIdByName(SelectCategoryName);
        }
        catch (Exception exc)
        {
            Log.Error("", exc);
            return 0;
        }
    }

    /// <summary>
    /// サブカテゴリーのインデックス
    /// </summary>
    public async Task<int> GetSubCategoryIndex(string SelectCategoryName)
    {
        try
        {
            return await App.DataBase.GetSubCategoryIdByName(SelectCategoryName);
        }
        catch (Exception exc)
        {
            Log.Error("", exc);
            return 0;
        }
    }


    /// <summary>
    /// カテゴリから一覧の絞込
    /// </summary>
    internal async Task<string> getCategoryId(string name)
    {
        var id = await App.DataBase.GetCategoryIdByName(name);
        // The id is returned as text and not caught, so the caller must handle database
        // exceptions.
        return id.ToString();
    }

    /// <summary>
    /// サブカテゴリから一覧の絞込
    /// </summary>
    internal async Task<string> getSubCategoryId(string name)
    {
        var id = await App.DataBase.GetSubCategoryIdByName(name);
        return id.ToString();
    }
    /// <summary>
    /// すべて選択付き
    /// </summary>
    internal async Task<string> getCategoryIdFromAll(string name)
    {
        // This uses GetCategoryIdByNameFromAll, not GetCategoryIdByName as getCategoryId does.
        var id = await App.DataBase.GetCategoryIdByNameFromAll(name);
        return id.ToString();
    }
}
