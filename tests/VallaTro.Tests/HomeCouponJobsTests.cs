/*
 * Covers home, coupon detail, coupon use and favourites in two ways. Device sessions drive the
 * user-level flows through the text interface. The in-process app, reached through Host, handles
 * cases that need seeded data or a look at view models and image handlers. The in-process tests
 * share App.DataBase and the started app's userItem, so each one restores the user and deletes the
 * favourites it added in a finally block. Being in the Server collection keeps these tests from
 * running in parallel with the other classes that share that collection.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using VallaTro.DB;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// ホーム・特典詳細・クーポン利用・お気に入り
    /// </summary>
    [Collection("Server")]
    public class HomeCouponJobsTests
    {
        static string Url => TestEnvironment.ServerUrl;

        [Fact]
        public void HomeShowsBannersCardsAndRecommended()
        {
            // ログイン後、マーケティング側が配信したホームのカードを置いてアプリを起動し直す
            string data;
            // Logging in once leaves a device folder holding a signed-in member. The card file is
            // written while no device is running and is picked up when a new session starts on
            // that folder.
            using (var login = DeviceSession.LoggedIn()) data = login.DataDirectory;
            // Writes one home card whose link opens the detail of request 1000010, which is
            // checked after the card is tapped.
            File.WriteAllText(Path.Combine(data, "braze_cards.json"),
                $"[{{\"id\":\"home1\",\"type\":\"image_only\",\"image_url\":\"{Url}sample/img/card/spring.jpg\",\"url\":\"teldavoapp://PRO01?SHGRID=1000010\",\"extras\":{{\"postlocation\":\"HOME\"}}}}]");
            using var d = new DeviceSession(data);

            Assert.Contains("HOM01_HomePage", d.Screen);
            Assert.Contains("[image] " + Url + "sample/img/banner/campaign.jpg", d.Screen);
            Assert.DoesNotContain("upgrade.jpg", d.Screen);   // 無料会員向けのバナー（この会員は有料会員）
            Assert.Contains("おすすめクーポン", d.Screen);
            Assert.Equal(new[] { "和食処 さくら 新宿店", "ビストロ ルミエール 銀座", "ワンダーランド 1日パスポート" },
                d.Screen.Split('\n').Where(l => l.Contains(": [row] ")).Select(l => l.Substring(l.IndexOf("[row] ") + 6).Trim()));

            d.Tap("campaign.jpg");
            Assert.Contains("外部サイトを開きます。よろしいですか？", d.Screen);
            d.Do("answer OK");
            Assert.Contains("> browser: " + Url + "sample/campaign/index.html", d.Transcript);
            // Tapping the banner also writes its event name to the transcript.
            Assert.Contains("EV_banner1", d.Transcript);

            d.Tap("card/spring.jpg");
            Assert.Contains("EV_home_contcard", d.Transcript);
            Assert.Contains("申込No.1000010", d.Screen);
        }

        [Fact]
        public void DetailWithPaidMemberPriceAndShops()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("[row] 和食処");
            Assert.Contains("NativeCouponDetailPage", d.Screen);
            Assert.Contains("申込No.1000001", d.Screen);
            Assert.Contains("ランチコース", d.Screen);
            Assert.Contains("3,000円 → 2,400円", d.Screen);   // 有料会員の会員料金（無料会員は FavouriteFromHomeListedAndRemoved）

            // 3店舗以上: 都道府県を選ぶと、その県の店舗
            d.Tap("都道府県を選択");
            // Prefectures are listed first, and picking Tokyo lists only the Tokyo shops, so the
            // Yokohama shop disappears.
            Assert.Contains("[row] 神奈川県", d.Screen);
            d.Tap("[row] 東京都");
            Assert.Contains("東京都新宿区新宿3-1-1", d.Screen);
            Assert.Contains("和食処 さくら 渋谷店", d.Screen);
            Assert.DoesNotContain("横浜店", d.Screen);
        }

        [Fact]
        public void UseCouponAndSeeHowToUse()
        {
            using var d = DeviceSession.LoggedIn();
            d.Tap("[row] 和食処");
            d.Tap("[button] クーポンを使う");
            Assert.Contains("UseCouponPopUp", d.Screen);
            Assert.Contains("[web] " + Url + "sample/coupon/1000001.html", d.Screen);
            d.Tap("[imagebutton] close");
            Assert.Contains("NativeCouponDetailPage", d.Screen);

            // 商品詳細（ボタンの文字はボタンに重ねたラベル）
            d.Do($"tap {d.Line("ⓘ") - 1}");
            Assert.Contains("ブラウザでクラブオフサイトを開きます。", d.Screen);
            d.Do("answer OK");
            Assert.Contains("> browser: " + Url + "sample/riyo/1000001.html", d.Transcript);
        }

        [Fact]
        public void FavouriteFromHomeListedAndRemoved()
        {
            using var d = DeviceSession.LoggedIn(10000002);
            d.Tap("home_fav_off");
            Assert.Contains("お気に入りに追加しました", d.Transcript);
            Assert.Contains("home_fav_on", d.Screen);

            d.Tap("[tab] お気に入り");
            Assert.Contains("AreaCouponPage", d.Screen);
            Assert.Contains("[row] 和食処 さくら 新宿店", d.Screen);
            // appfavorite in the transcript follows whether any favourite exists: it is 1 after
            // adding and 0 after the last one is removed.
            Assert.Contains("appfavorite=1", d.Transcript);

            d.Tap("[row] 和食処");
            Assert.Contains("3,000円 → 2,700円", d.Screen);   // 無料会員の会員料金
            d.Tap("favorite_on");
            Assert.Contains("お気に入りから削除しました", d.Transcript);
            // Closing the detail returns to the favourites list, which is now empty.
            d.Tap("new_close");
            Assert.Contains("お気に入りリストの登録がありません。", d.Screen);
            Assert.Contains("appfavorite=0", d.Transcript);
        }

        [Fact]
        public async Task FavouritesStopAt30WithMessage()
        {
            await PageLoadTests.StartAppAsync();
            // Request numbers 1000030 to 1000059 fill the limit without using 1000001, the coupon
            // the page then tries to add.
            for (int i = 0; i < 30; i++)
                await App.DataBase.InsertProductFavAsync(new TB_PRODUCT_FAV_ITEM { request_no = $"{1000030 + i}", vc_tokuten_group_cd = "001" });
            try
            {
                var page = await Host.InvokeAsync(() => new NativeCouponDetailPage("1000001", "001"));
                Host.WaitIdle();
                Assert.True(Host.Tap(page.FindByName("xFavoriteButton")));
                Host.WaitIdle();
                Assert.Contains(Host.Events.ToList(), e => e.Contains("お気に入りに登録できるのは30件までです。"));
                Host.Answer("閉じる");
                // The count stays at 30 and the new coupon is not stored, so reaching the limit
                // rejects the new favourite rather than replacing an old one.
                Assert.Equal(30, (await App.DataBase.GetProductFav()).Count);
                Assert.False(await App.DataBase.IsProductFav("1000001", "001"));
            }
            finally
            {
                // Every favourite is removed, including the 30 seeded ones, so later tests on the
                // shared database start with none.
                foreach (var fav in await App.DataBase.GetProductFav()) await App.DataBase.DeleteProductFavAsync(fav);
            }
        }

        [Fact]
        public async Task FavouriteRowImageLoadsFromTheClubSiteElseShowsThePlaceholder()
        {
            var app = await PageLoadTests.StartAppAsync();
            var user = app.userItem;
            // The user's club-site base points at the sample path, where the first image is served
            // from. The original user is kept and put back in finally.
            app.userItem = new TB_USER_ITEM { User_id = 10000001, Brand_id = 1001, Kiki_cd = 5000001, Fre_kbn = "2", Br_url_w_sp = Url + "sample/" };
            await App.DataBase.InsertProductFavAsync(new TB_PRODUCT_FAV_ITEM { request_no = "1000001", vc_tokuten_group_cd = "001" });
            var page = await Host.InvokeAsync(() => new AreaCouponPage());
            try
            {
                // Pushing the page as a modal puts it on screen, so its list builds rows.
                await Host.InvokeAsync(() => page.Navigation.PushModalAsync(page));
                var list = (ListView)page.FindByName("xListView");
                await TestEnvironment.Until(() => list.Rows.Count > 0);
                Host.WaitIdle();
                var image = await Host.InvokeAsync(() => list.Rows.Single().Visual.Descendants().OfType<ImageView>().Single());
                var loaded = new BlockingCollection<string>();
                // The handler runs off the test thread. The BlockingCollection passes each
                // finished load's bitmap description to TryTake, which waits up to 10 seconds.
                image.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Image.IsLoading) && !image.IsLoading)
                        loaded.Add((((ImageRenderer)image.Handler).Control.Drawable as BitmapDrawable)?.Bitmap.ToString());
                };
                // 画面に出た行の ImageView に ImageViewRenderer ができ、MyImageLoaderSourceHandler がクラブサイトの画像を読む
                Assert.Contains(Host.Screen(), l => l.Text.StartsWith("[row] 和食処 さくら 新宿店"));
                Assert.True(loaded.TryTake(out var served, 10000));
                // A bitmap from a served image describes itself as "stream", while the fallback
                // describes itself as "placeholder".
                Assert.Equal("stream", served);
                // どのクラブサイトの画像でもない（404）→ プレースホルダー
                await Host.InvokeAsync(() => image.Source = new UriImageSource { Uri = new Uri(Url + "img/shohin/1000001.jpg") });
                Assert.True(loaded.TryTake(out var unserved, 10000));
                Assert.Equal("placeholder", unserved);
            }
            finally
            {
                // Popping the modal, deleting the favourites and restoring the user undo every
                // change this test made to shared app state.
                await Host.InvokeAsync(() => page.Navigation.PopModalAsync());
                foreach (var fav in await App.DataBase.GetProductFav()) await App.DataBase.DeleteProductFavAsync(fav);
                app.userItem = user;
            }
        }

        [Fact]
        public async Task RecommendedListHidesQuietlyOnCode1000()
        {
            var app = await PageLoadTests.StartAppAsync();
            var user = app.userItem;
            // おすすめクーポンのないブランド（WA0380 は 1000 を返す）
            app.userItem = new TB_USER_ITEM { User_id = 30000001, Brand_id = 3003, Kiki_cd = 5000003, Fre_kbn = "1", Br_url_w_sp = Url + "vallatro/" };
            try
            {
                // Alert events are counted before the page appears, so any alert the page raises
                // would show up as a difference.
                int alerts = Host.Events.Count(e => e.StartsWith("alert:"));
                // SendAppearing runs the page's appearing logic, which starts loading the
                // recommended list.
                var page = await Host.InvokeAsync(() => { var p = new HOM01_HomePage(); p.SendAppearing(); return p; });
                Host.WaitIdle(1500);
                Assert.False(page.ViewModel.IsRecommendVisible);
                Assert.Empty(page.ViewModel.InstantCouponList);
                // Code 1000 is recorded as the close error code and not shown to the user, and the
                // list stays hidden and empty.
                Assert.Equal("WA0380_1000", Settings.GetCloseErrorCode());
                Assert.Equal(alerts, Host.Events.Count(e => e.StartsWith("alert:")));
            }
            finally
            {
                app.userItem = user;
            }
        }
    }
}
