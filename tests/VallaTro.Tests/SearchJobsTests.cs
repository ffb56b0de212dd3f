/*
 * Tests category browsing, keyword search with suggestions, narrowing and paging of search
 * results, plus expiry of saved keyword results. The first three tests drive the app as a user
 * would through a `DeviceSession`: they tap and type on the text rendering of the screen and check
 * that text or the session transcript. The other tests build `CAT02_SearchResultPage` and
 * `CategorySearchPage` directly on the UI thread through `Host.InvokeAsync` and read the
 * view-model state. They also read the paging counters kept in `Settings`.
 * `PageLoadTests.StartAppAsync` must run before a page is created, because the pages and `app`
 * depend on the started, logged-in app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using Mopups.Services;
using VallaTro.AppNet;
using VallaTro.Models.TeldaVo;
using VallaTro.UI.Pages;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// カテゴリから探す、キーワード検索、さらに絞り込む
    /// </summary>
    [Collection("Server")]
    public class SearchJobsTests
    {
        /// <summary>
        /// Shared category items used to construct result pages directly; their IDs are passed
        /// through to the search requests as they stand.
        /// </summary>
        static readonly CAT01_CategoryViewModel.CategoryItem Gourmet = new() { CategoryName = "グルメ", CategoryID = 165 };
        static readonly CAT01_CategoryViewModel.CategoryItem Stay = new() { CategoryName = "宿泊", CategoryID = 3 };

        // ポップアップのヘッダーの ×（cross_02 に重ねたタップ領域、画面では最初の "[tap] " の行）
        static void Close(DeviceSession d) => d.Tap("[tap] ");

        /// <summary>
        /// Counts only screen lines containing ": [row] ", so a result list of 100 items gives 100
        /// even when other "[row]" lines are shown.
        /// </summary>
        static int Rows(string screen) => screen.Split('\n').Count(l => l.Contains(": [row] "));

        [Fact]
        public void SearchTabListsTheCategoriesAndACategoryPagesItsResults()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("[tab] 検索");
            Assert.Contains("[row] グルメ", d.Screen);
            Assert.Contains("[row] レジャー", d.Screen);
            Assert.Contains("[row] 宿泊", d.Screen);
            // Tapping this category opens a confirmation dialog first; the browser opens only
            // after "answer OK", and the transcript records the URL.
            d.Tap("[row] ショッピング"); // 外部リンクのカテゴリ
            d.Do("answer OK");
            Assert.Contains("> browser: " + TestEnvironment.ServerUrl + "sample/shopping/index.html", d.Transcript);

            d.Tap("[row] グルメ");
            // The first page holds 100 rows; the 125 checked later means the second load added 25
            // more.
            Assert.Equal(100, Rows(d.Screen));
            d.Tap("メニュー 96"); // 最後の行までスクロールしてタップ → 次の100件を読む
            Assert.Contains("5,000円 → 4,500円", d.Screen); // 詳細: 有料会員(Fre_kbn 2)の料金
            d.Tap("new_close");
            Assert.Equal(125, Rows(d.Screen));
            Assert.Contains("[row] 全国共通 お食事券", d.Screen);
        }

        [Fact]
        public void KeywordSuggestsWhileTypingAndSearchesTheCategory()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("[tab] 検索");
            // A single character shows no suggestions; only the two-character keyword below
            // produces suggestion rows.
            d.Type("キーワードで探す", "焼");
            Assert.DoesNotContain("ごちそう亭", d.Screen);
            d.Type("キーワードで探す", "焼肉");
            Assert.Equal(20, d.Screen.Split('\n').Count(l => l.Contains("[row] 焼肉 ごちそう亭")));
            // Typing a single space into the field is expected to clear the suggestions again.
            d.Do($"type {d.Line("キーワードで探す")} ");
            Assert.DoesNotContain("ごちそう亭", d.Screen);

            d.Tap("[row] グルメ");
            d.Type("グルメ:", "中華");
            // The same shop appears twice while typing: once in the result list and once as a
            // suggestion row.
            Assert.Equal(2, d.Screen.Split('\n').Count(l => l.EndsWith("[row] 中華 龍門 横浜中華街"))); // 一覧と候補
            d.Do($"enter {d.Line("グルメ:")}");
            // Pressing enter replaces the category list with the keyword results, leaving one row.
            Assert.Equal(1, Rows(d.Screen));
            Assert.Contains("[row] 中華 龍門 横浜中華街", d.Screen);

            // 空のキーワードで検索: FCAPI01 が E0001 を返し、一覧は空になる（警告は出さない）
            d.Do($"type {d.Line("グルメ:")} ");
            d.Do($"enter {d.Line("グルメ:")}");
            Assert.Contains("検索結果がありません", d.Screen);
            Assert.DoesNotContain("[dialog]", d.Screen);
        }

        [Fact]
        public void NarrowDownByPrefectureAreaAndGenreThenClear()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("[tab] 検索");
            d.Tap("[row] グルメ");
            d.Tap("narrow_down");
            d.Tap("都道府県");
            d.Tap("[row] 東京都");
            Close(d);
            d.Tap("エリア指定なし");
            d.Tap("[row] 新宿・渋谷");
            d.Tap("カテゴリ");
            Assert.Contains("料理ジャンル", d.Screen);
            d.Tap("[row] 禁煙");
            d.Tap("選択する");
            Assert.Contains("カテゴリ 禁煙", d.Screen);
            d.Tap("検索する");
            Assert.Equal(2, Rows(d.Screen));
            Assert.Contains("[row] 和食処 さくら 新宿店 ランチ優待", d.Screen);

            d.Tap("narrow_down");
            d.Tap("都道府県");
            d.Tap("[row] すべて");
            Close(d);
            d.Tap("カテゴリ");
            d.Tap("[row] すべて");
            d.Tap("選択する");
            d.Tap("検索する");
            Assert.Equal(100, Rows(d.Screen));
        }

        [Fact]
        public async Task PagingLoadsTheNextPageAtTheEndUntilTheLastPage()
        {
            await PageLoadTests.StartAppAsync();
            var page = await Host.InvokeAsync(() => new CAT02_SearchResultPage(Gourmet));
            var vm = page.ViewModel;
            // Waits until the first 100 rows have arrived and the loading indicator is off, so the
            // scroll below triggers the next page rather than racing the first load.
            await TestEnvironment.Until(() => vm.ResultList.Count == 100 && !vm.IsIndicatorActive, 150);
            await ScrollToEnd(page);
            await TestEnvironment.Until(() => vm.ResultList.Count == 125 && !vm.IsIndicatorActive, 150);
            await ScrollToEnd(page); // もう無い（WA0360 は 1000 を返す）
            Assert.Equal(125, vm.ResultList.Count);
            // Sequence numbers 1 to 125 in order show that the second page was appended after the
            // first without duplicates or gaps.
            Assert.Equal(Enumerable.Range(1, 125), vm.ResultList.Select(r => r.Seq_no.Value));
            // The stored start count follows the number of rows loaded so far.
            Assert.Equal(125, Settings.GetStartCount());

            // キーワード検索は20件ずつ、最後のページ（totalPage）まで
            await Host.InvokeAsync(() => { var bar = page.Descendants().OfType<SearchBar>().Single(); bar.Text = "焼肉"; Host.Enter(bar); });
            // Each loop waits for the next multiple of 20 (20, 40 … 120, six pages) and then
            // scrolls to the end; the final scroll at 120 must not load anything more.
            for (int n = 20; n <= 120; n += 20)
            {
                await TestEnvironment.Until(() => vm.ResultList.Count == n && !vm.IsIndicatorActive, 150);
                await ScrollToEnd(page);
            }
            // Waits for the UI to go idle after the last scroll so that any unwanted extra load
            // would show in the count before it is checked.
            await Task.Run(() => Host.WaitIdle());
            Assert.Equal(120, vm.ResultList.Count);
            Assert.Equal((6, 6), (Settings.GetCurrentPage(), Settings.GetTotalPage()));
        }

        [Fact]
        public async Task NarrowingCombinesServerConditionsWithTheTogglesAndAllClearsThem()
        {
            var app = await PageLoadTests.StartAppAsync();
            // 都道府県・エリア名と地方コードはログイン時に保存されるマスタ（TB_KEN_ITEM など）から引く
            Assert.Equal(0, await Host.InvokeAsync(() => (Task<int>)typeof(Network).GetMethod("LoadMasterDataAsync", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { app.userItem })).Unwrap());
            await PageLoadTests.StartAppAsync(); // マスタ保存の後もテストの会員でログイン中にしておく
            // 小カテゴリ（サーバー）かつ 受付中のみ（端末）: 旅館は受付終了の1件だけ → 該当なし
            var stay = await Host.InvokeAsync(() => new CAT02_SearchResultPage(Stay));
            var popup = await OpenNarrowing(stay);
            // Sets the sub-category on the shared conditions object directly and toggles the
            // device-side filter, bypassing the popup's own pickers.
            await Host.InvokeAsync(() => { stay.ViewModel.narrowDownConditions.SubCategory_id = 302; popup.viewModel.OnlyReceptionCouponClicked(); });
            await Search(stay, popup);
            Assert.True(stay.ViewModel.IsNoGoodsTextShow);
            Assert.Empty(stay.ViewModel.ResultList);

            // グルメ: 大阪府・駐車場あり（サーバー）かつ すぐに使える（端末）→ 該当なし。キーワード検索の絞り込みコードは "小カテゴリ|0+コード"
            var gourmet = await Host.InvokeAsync(() => new CAT02_SearchResultPage(Gourmet));
            var c = gourmet.ViewModel.narrowDownConditions;
            popup = await OpenNarrowing(gourmet);
            // 絞り込みマスタとエリアは小カテゴリ（3件）の数だけ重ならない
            Assert.Equal(3, c.gurumeShiborikomiList.Count);
            // Each area's district list must equal its distinct version, so any repeated district
            // fails the check.
            Assert.All(popup.viewModel.AreaDic.Values, districts => Assert.Equal(districts.Distinct(), districts));
            // サーバーが使われている条件だけを返す（個室あり が無い）ときも、駐車場あり で絞り込める
            await Host.InvokeAsync(() => { popup.viewModel.Response.Nm_shiborikomis.RemoveAt(0); popup.viewModel.dataUpdate(); });
            await Task.Run(() => Host.WaitIdle());
            await Host.InvokeAsync(() => { c.Ken_cd = 27; popup.viewModel.SelectKenName = "大阪府"; c.GuRuMeCategoryList = new List<string> { "駐車場あり" }; popup.viewModel.RigthAwayCouponClicked(); });
            await Search(gourmet, popup);
            // Expected packed values after the search; the code "000003" packed here becomes
            // "0000003" after the leading 0 is added, as in the next check.
            Assert.Equal(("000003", "2", "05"), (c.shiborikomi_cd_pack, c.shiborikomi_g_pack, c.local_cd));
            Assert.Equal("103|0000003", gourmet.ViewModel.getSmallshibcd(Gourmet));
            Assert.Empty(gourmet.ViewModel.ResultList);

            // 「すべて」は都道府県・エリア・ジャンルを外す。すぐに使える はそのまま
            popup = await OpenNarrowing(gourmet);
            await Host.InvokeAsync(() => { popup.viewModel.SelectKenName = "すべて"; c.GuRuMeCategoryList = new List<string> { "すべて" }; });
            await Search(gourmet, popup);
            // Choosing "すべて" resets the prefecture to 0, the area code to "0", the district to 0
            // and the code pack to null.
            Assert.Equal((0, "0", 0, (string)null), (c.Ken_cd, c.local_cd, c.District_cd, c.shiborikomi_cd_pack));
            // The same request number appears twice, so the check also covers the order and the
            // duplicates kept in the list.
            Assert.Equal(new[] { "1000001", "1000001", "1000020" }, gourmet.ViewModel.ResultList.Select(r => r.Request_no));
        }

        [Fact]
        public async Task KeywordResultsAreKeptForAnHour()
        {
            var app = await PageLoadTests.StartAppAsync();
            // Builds a saved keyword result whose search time is the given moment written as a
            // string.
            SearchCommonResult Result(DateTime at) => new() { keywordsSearchConditions = new KeywordSearchConditions { Keyword = "焼肉", Search_time = at.ToString("yyyyMMddHHmmsss") }, searchResultItems = new List<ProductResult>() };
            // Entries 59 minutes old and current are both younger than an hour, so neither may be
            // removed.
            app.commonResults = new List<SearchCommonResult> { Result(DateTime.Now.AddMinutes(-59)), Result(DateTime.Now) };
            new AppShellModel().toCheckCommonResults();
            Assert.Equal(2, app.commonResults.Count);
            // 1時間を過ぎた結果だけを捨てる
            var expired = Result(DateTime.Now.AddMinutes(-61));
            app.commonResults.Add(expired);
            new AppShellModel().toCheckCommonResults();
            Assert.Equal(2, app.commonResults.Count);
            Assert.DoesNotContain(expired, app.commonResults);
        }

        /// <summary>
        /// Waits until the page's first search has finished, either with rows or with the
        /// no-results text, so the popup starts from settled conditions. The popup receives the
        /// page's own conditions object, so changes made through it can be read back from
        /// `narrowDownConditions`. It then waits until the sub-category list has loaded.
        /// </summary>
        static async Task<CategorySearchPage> OpenNarrowing(CAT02_SearchResultPage page)
        {
            await TestEnvironment.Until(() => !page.ViewModel.IsIndicatorActive && (page.ViewModel.ResultList.Count > 0 || page.ViewModel.IsNoGoodsTextShow), 150);
            var popup = await Host.InvokeAsync(() => new CategorySearchPage(page.ViewModel, page.ViewModel.narrowDownConditions));
            await Host.InvokeAsync(() => MopupService.Instance.PushAsync(popup));
            await TestEnvironment.Until(() => popup.viewModel.SubCategoryList?.Count > 0, 150);
            await Task.Run(() => Host.WaitIdle());
            return popup;
        }

        static async Task Search(CAT02_SearchResultPage page, CategorySearchPage popup)
        {
            // Counts collection changes so the wait ends only after the result list has actually
            // been updated; the indicator alone may already be off before the search starts.
            int changes = 0;
            page.ViewModel.ResultList.CollectionChanged += (s, e) => changes++;
            await Host.InvokeAsync(() => popup.viewModel.SelectClick.Execute(null));
            await TestEnvironment.Until(() => changes > 0 && !page.ViewModel.IsIndicatorActive, 150);
        }

        static Task ScrollToEnd(CAT02_SearchResultPage page) => Host.InvokeAsync(() =>
        {
            // Finds the list view bound to the result list and scrolls it, without animation, to
            // the last item, the end-of-list position that requests the next page.
            var list = page.Descendants().OfType<ListView>().First(l => l.ItemsSource == page.ViewModel.ResultList);
            list.ScrollTo(page.ViewModel.ResultList.Last(), ScrollToPosition.End, false);
        });
    }
}
