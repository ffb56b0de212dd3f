/*
 * Tests the nearby-benefit tab in two ways. One DeviceSession run covers the permission prompt,
 * pins and cards, re-search, category narrowing and opening a detail. In-process tests check
 * MemberCardViewModel and LANBEVOMapView inside the app started by PageLoadTests.StartAppAsync.
 * NearMimosaAsync prepares the shared in-process state: it grants location, writes a possibly
 * filtered category master into the app database, and loads products while Host.Location is moved
 * to an Osaka point, restoring the location afterwards. A test that saves a reduced master
 * restores the full one in finally, because the database outlives the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.StandIn;
using VallaTro.AppNet;
using VallaTro.AppNet.Api;
using VallaTro.DB;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// 近くの特典（MemberCardPage / MemberCardViewModel、絞り込み NarrowDownPage / NarrowCategory）
    /// </summary>
    [Collection("Server")]
    public class NearbyMapJobTests
    {
        [Fact]
        public void NearbyTabAsksForLocationThenShowsShopsAsPinsAndCards()
        {
            // A separate session started with location denied; it is disposed before the allowed
            // session below starts.
            using (var denied = DeviceSession.LoggedIn("--location", "denied"))
            {
                denied.Tap("[tab] 近くの特典");
                Assert.Contains("位置情報の利用を許可してください", denied.Screen);
                denied.Tap("[button] 許可する");
                Assert.Contains("位置情報の利用が許可されていません。設定画面を開いて許可しますか？", denied.Screen);
                // Answering OK opens the system location settings. This is read from the whole
                // session Transcript rather than from a single step.
                denied.Do("answer OK");
                Assert.Contains("> settings: android.settings.LOCATION_SOURCE_SETTINGS", denied.Transcript);
            }

            using var d = DeviceSession.LoggedIn();
            d.Tap("[tab] 近くの特典");
            // Each pin line shows its icon name and then the shop name; the * on a row marks the
            // selected card.
            Assert.Contains("[pin] map_icon_05 和食処 さくら 新宿店", d.Screen);
            Assert.Contains("[row*] 温泉旅館 ゆけむり", d.Screen);
            // ピンのタップ: そのカードを選び、地図の中心をその店にする
            d.Tap("[pin] map_icon_12 シネマ東京");
            Assert.Contains("[row*] シネマ東京", d.Screen);
            // The map centre becomes the tapped shop's coordinates, printed to four decimals.
            Assert.Contains("[map] 35.6938, 139.7034", d.Screen);
            // 地図の中心（新宿）で再検索: 近い順
            d.Tap("re_search");
            // Only the first line containing "[pin]" is checked, so the nearest shop after the
            // re-search must be listed first.
            Assert.Contains("シネマ東京", d.Screen.Split('\n').First(l => l.Contains("[pin]")));
            // 絞り込み: グルメのピンだけ
            d.Tap("narrow_down");
            d.Tap("カテゴリ");
            d.Tap("[row] グルメ");
            d.Tap("検索する");
            Assert.Contains("[pin] map_icon_12 ビストロ ルミエール 銀座", d.Screen);
            Assert.DoesNotContain("シネマ東京", d.Screen);
            // カードのタップ: 特典詳細
            d.Tap("[row*] 和食処 さくら 新宿店");
            Assert.Contains("申込No.1000001", d.Screen);
        }

        [Fact]
        public async Task KeepsAtMost30ShopsOfKnownCategories()
        {
            // ショッピングのないマスタ: 一番近いミモザ（ショッピング）は外れ、焼肉 50 件のうち 30 件
            var vm = await NearMimosaAsync(c => c.Cat_nm != "ショッピング");
            try
            {
                // The server still reports 50 hits for this point; the app is what cuts the list
                // down.
                Assert.Equal("50", (await Network.AuthLocationSearchRequestAsync("34.705", "135.494", "0")).DeserializedObject.Hit_count);
                // Range(1000030, 30) yields 1000030 through 1000059, the 30 ids the app keeps.
                Assert.Equal(Enumerable.Range(1000030, 30).Select(n => $"{n}"), vm.ProductListTemp.Select(p => p.strId));
                Assert.Equal(30, vm.ProductList.Select(p => p.strId).Distinct().Count());
                // Every kept shop has the same icon, since only the one remaining category is
                // left.
                Assert.All(vm.ProductList, p => Assert.Equal("map_icon_05", p.iconName));
            }
            finally
            {
                // Restores the full master for later tests even when an assertion above fails.
                await NearMimosaAsync(c => true);
            }
        }

        [Fact]
        public async Task CategoryFilterNarrowsPinsAndSaysWhenNoneIsLeft()
        {
            var vm = await NearMimosaAsync(c => true);

            // Category "4" leaves the single shop 1000400.
            await Host.InvokeAsync(() => vm.updateSelectCategoryID("4"));
            Assert.Equal(new[] { "1000400" }, vm.ProductList.Select(p => p.strId));
            // The map view shares the view model's list instance, so narrowing is seen by the map
            // without a copy.
            Assert.Same(vm.ProductList, vm.lanbeVoMapView.ProductList);

            var shown = new List<string>();
            // Every dialog message is recorded and answered with "OK"; the lock guards the list
            // written from the callback.
            Host.AutoAnswer = dialog => { lock (shown) shown.Add(dialog.Message); return "OK"; };
            try
            {
                // Category "2" leaves no shop, so the test expects the "no matching benefits"
                // dialog and an empty list.
                await Host.InvokeAsync(() => vm.updateSelectCategoryID("2", true));
            }
            finally
            {
                Host.AutoAnswer = null;
            }
            Assert.Contains("該当する特典がありません。", shown);
            Assert.Empty(vm.ProductList);
        }

        [Fact]
        public async Task MapThatFailedToInitialiseSaysSoThenInitialisesAgainAndLoads()
        {
            await PageLoadTests.StartAppAsync();
            // Leftover dialogs are answered with their last button so the map's warning can be
            // shown.
            foreach (var left in Host.Dialogs.ToList()) Host.Answer(left.Buttons.Last());
            await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            // 起動時の初期化（MainActivity）が終わってから、それが失敗した端末にする
            await TestEnvironment.Until(() => !App.Instance.mapInitializationFail);
            // Setting the flag only after it reads false means the startup run can no longer clear
            // it.
            App.Instance.mapInitializationFail = true;
            var shown = new List<string>();
            Host.AutoAnswer = dialog => { lock (shown) shown.Add(dialog.Message); return dialog.Buttons.Last(); };
            try
            {
                var map = await Host.InvokeAsync(() => new LANBEVOMapView());
                map.ProductList.Add(new LocationProduct { latitude = 35.69, longitude = 139.7, iconName = "map_icon_05" });
                // The handler's screen lines are read back to see what the native map actually
                // draws.
                var native = await Host.InvokeAsync(() => (Host.IScreenLines)map.Handler);
                Assert.Contains("地図を読み込めませんでした。", shown);
                // With initialisation marked as failed, the map warns and draws nothing, not even
                // the added pin.
                Assert.Empty(native.ScreenLines());

                // Re-initialising clears the flag. Only then do RefreshLocation and ReLoadMap
                // centre the map and draw the pin; the pin's 35.69, 139.7 prints as (35.6900,
                // 139.7000).
                await Host.InvokeAsync(map.InitializationMap);
                await TestEnvironment.Until(() => !App.Instance.mapInitializationFail);
                await Host.InvokeAsync(() => { map.RefreshLocation(); map.ReLoadMap(); });
                await TestEnvironment.Until(() => native.ScreenLines().Any(l => l.Text.StartsWith("[map] 35.6812, 139.7671")));
                Assert.Contains(native.ScreenLines(), l => l.Text.StartsWith("[pin] map_icon_05") && l.Text.Contains("(35.6900, 139.7000)"));
            }
            finally
            {
                Host.AutoAnswer = null;
            }
        }

        /// <summary>位置情報を許可し、マスタ（WA0100 のうち keep のカテゴリ）を保存して、ミモザ（大阪・梅田）にいる端末で近くの特典を読み込んだビューモデル</summary>
        static async Task<MemberCardViewModel> NearMimosaAsync(System.Func<Models.TeldaVo.Category, bool> keep)
        {
            await PageLoadTests.StartAppAsync();
            // 前のテストが残したダイアログを閉じる（AlertDialog は表示中のあいだ次の警告を出さない）
            foreach (var left in Host.Dialogs.ToList()) Host.Answer(left.Buttons.Last());
            await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            // The master comes from the server's WA0100 for brand 1001, and keep decides which
            // categories the app will know.
            var master = (await Network.WA0100PostAsync(new WA0100Request { Brand_id = 1001, Kiki_cd = 5000001 })).DeserializedObject.Values.Where(keep).ToList();
            // Each category row is built together with its position in the list.
            await App.DataBase.SaveTbCategoryItemAsync(master.Select((c, i) => new TB_CATEGORY_ITEM(c, i)).ToList());
            // Each sub-category carries its parent's Ctgr_id (0 when that is null) and its
            // position within the parent.
            await App.DataBase.SaveTbSubCategoryItemAsync(master.SelectMany(c => c.Sub_categories.Select((s, j) => new TB_SUB_CATEGORY_ITEM(s, c.Ctgr_id ?? 0, j))).ToList());
            var vm = await Host.InvokeAsync(() => (MemberCardViewModel)new MemberCardPage().BindingContext);
            vm.update += delegate { };
            // The location is changed only for the two loading calls and is put back in finally,
            // so later tests see the original location.
            var home = Host.Location;
            Host.Location = new Location(34.705, 135.494);
            try
            {
                await Host.InvokeAsync(() => vm.getProductData());
                // Category "-1" is selected so the lists are filled before a caller narrows them.
                await Host.InvokeAsync(() => vm.updateSelectCategoryID("-1"));
            }
            finally
            {
                Host.Location = home;
            }
            return vm;
        }
    }
}
