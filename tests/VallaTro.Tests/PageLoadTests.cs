/*
 * Loads every embedded .xaml resource of the app: it reads the x:Class and the x:Name attributes
 * outside DataTemplates, builds that class on the UI thread through Create, and asserts that each
 * named field is filled. Create passes the same constructor arguments the app's callers pass and
 * makes list cells from their list's ItemTemplate. StartAppAsync, which the other in-process tests
 * also use, runs the Android application and activity startup once per process and seeds a
 * logged-in user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using VallaTro.AppLog;
using VallaTro.DB;
using VallaTro.Models.TeldaVo;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// 全 XAML（54 ファイル）のページ・ビューをアプリと同じ引数で生成し、x:Name のフィールドが埋まることを確かめる
    /// </summary>
    [Collection("Server")]
    public class PageLoadTests
    {
        static readonly Assembly app = typeof(App).Assembly;
        /// <summary>
        /// The XAML 2009 namespace that x:Class and x:Name belong to.
        /// </summary>
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        /// <summary>
        /// One theory case per resource, sorted so the cases keep a stable order.
        /// </summary>
        public static IEnumerable<object[]> XamlFiles => app.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")).OrderBy(n => n).Select(n => new object[] { n });

        /// <summary>アプリを端末と同じ手順で起動し、ログイン済みにする</summary>
        internal static Task<App> StartAppAsync()
        {
            // These are read only for what their getters set up, before Host.Start.
            _ = TestEnvironment.ServerUrl;
            _ = TestEnvironment.DataDirectory;
            Host.Start();
            return Host.InvokeAsync(() =>
            {
                // The startup runs only for the first caller; App.Instance then lives on for every
                // later test in the process.
                if (App.Instance == null)
                {
                    new VallaTro.Android.MainApplication().OnCreate();
                    // A main-action intent, as when the app is launched normally, created with no
                    // saved state below.
                    var activity = new VallaTro.Android.MainActivity { Intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionMain) };
                    activity.PerformCreate(null);
                    activity.PerformResume();
                }
                // ??= keeps a user that is already set and only fills in the member used by these
                // tests when none exists.
                App.Instance.userItem ??= new TB_USER_ITEM { User_id = 10000001, Brand_id = 1001, Brand_name = "テルダヴォ倶楽部", Kiki_cd = 1, Fre_kbn = "1", Br_url_w_sp = TestEnvironment.ServerUrl };
                return App.Instance;
            });
        }

        // アプリの呼び出し元（ApplicationCoordinator、ページからの遷移、AppShell のタブ）と同じ引数で生成
        static object Create(Type type)
        {
            var url = TestEnvironment.ServerUrl;
            Func<CAT02_SearchResultPage> cat02 = () => new CAT02_SearchResultPage(new CAT01_CategoryViewModel.CategoryItem { CategoryName = "グルメ", CategoryID = 1 });
            // The search page reuses the result page's view model and its narrow-down conditions,
            // as when the app opens it from that page.
            Func<CategorySearchPage> search = () => { var p = cat02(); return new CategorySearchPage(p.ViewModel, p.ViewModel.narrowDownConditions); };
            Func<MemberCardViewModel> memberCard = () => (MemberCardViewModel)new MemberCardPage().BindingContext;
            var made = new Dictionary<Type, Func<object>>
            {
                [typeof(App)] = () => App.Instance,
                [typeof(SplashPage)] = () => new NavigationPage(new SplashPage()).CurrentPage,
                [typeof(CAT02_SearchResultPage)] = cat02,
                [typeof(CategorySearchPage)] = search,
                [typeof(CategorySelectAreaPage)] = () => new CategorySelectAreaPage(search().viewModel, SubCategoryMode.KenSelect),
                [typeof(AuthConfirmPage)] = () => new AuthConfirmPage(new AuthSetting().ViewModel, "MEN04_生体認証"),
                [typeof(HOM02_QuestionnairePage)] = () => new HOM02_QuestionnairePage(url + "questionnaire.html"),
                [typeof(NarrowCategory)] = () => new NarrowCategory(memberCard(), "すべて", 0),
                [typeof(NarrowDownPage)] = () => new NarrowDownPage(memberCard(), "すべて"),
                [typeof(NativeCouponDetailPage)] = () => new NativeCouponDetailPage("1000001", "001", null, null, null),
                [typeof(NoticeDetailPage)] = () => new NoticeDetailPage("card1", "お知らせ", "本文", url, url + "img/notice.png"),
                [typeof(SearchResult)] = () => new SearchResult("さくら"),
                [typeof(TermsServicePage)] = () => new TermsServicePage(false),
                [typeof(UseCouponPopUp)] = () => new UseCouponPopUp(url + "coupon/1000001.html"),
                [typeof(UserAgreementPage)] = () => new UserAgreementPage(true),
                [typeof(WalkThroughPage)] = () => new WalkThroughPage(true),
                [typeof(WebviewCommonPage)] = () => new WebviewCommonPage(true, url, "タイトル", "サブタイトル", PageID.Main),
                [typeof(WebviewCouponDetailPage)] = () => new WebviewCouponDetailPage("1000001", url + "coupon/1000001.html", PageID.Main),
                [typeof(AreaTenpoView)] = () => new AreaTenpoView(new Tempo { Ch_tempo_cd = "0001", Vc_tempo_name = "新宿店", Vc_eigyo_text = "11:00-22:00", Vc_tempo_kihon_address_1 = "東京都新宿区" }, new NativeCouponDetailPage("1000001", "001", null, null, null).ViewModel),
                [typeof(TokutenCellView)] = () => new TokutenCellView(new Tokuten { Vc_tokuten_cd = "001", Vc_tokuten_course_name = "ランチコース", Vc_tokuten_kikan = "2029/12/31まで" }),
                [typeof(TokutenTitleView)] = () => new TokutenTitleView("ランチ優待"),
                [typeof(WalkThroughIndicatorView)] = () => new WalkThroughIndicatorView(true),
                // セルは一覧の DataTemplate から、アプリが渡す項目で
                [typeof(InstantProductCell)] = () => Cell(new HOM01_HomePage(), "InstantCouponList", new InstantCoupon { Request_no = "1000001", Shohin_name = "和食処 さくら 新宿店" }),
                [typeof(ProductCell)] = () => Cell(new AreaCouponPage(), "xListView", new FavProduct { Request_no = "1000001", Vc_tokuten_group_cd = "001", Vc_tokuten_group_name = "ランチ優待" }),
                [typeof(NarrowCategoryCell)] = () => Cell(new NarrowCategory(memberCard()), "xListView", new NarrowCategoryItem { CategoryId = 1, CategoryName = "グルメ" }),
            };
            // Types without an entry need a public parameterless constructor, since
            // Activator.CreateInstance is called without arguments.
            return made.TryGetValue(type, out var f) ? f() : Activator.CreateInstance(type);
        }

        static object Cell(Page page, string list, object item)
        {
            // The cell is built from the named list's ItemTemplate and given the item as its
            // binding context, as the list would do.
            var cell = (Cell)((ListView)page.FindByName(list)).ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell;
        }

        [Theory]
        [MemberData(nameof(XamlFiles))]
        public async Task EveryXamlLoadsWithItsNamedFields(string xaml)
        {
            await StartAppAsync();
            XDocument doc;
            using (var s = app.GetManifestResourceStream(xaml)) doc = XDocument.Load(s);
            // throwOnError true makes an x:Class that does not resolve fail this case.
            var type = app.GetType((string)doc.Root.Attribute(XName.Get("Class", X)), true);
            // Names inside a DataTemplate are skipped, since they belong to each template instance
            // and not to a field of the page.
            var names = doc.Root.DescendantsAndSelf()
                .Where(e => !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate"))
                .Select(e => (string)e.Attribute(XName.Get("Name", X))).Where(n => n != null).ToList();

            var obj = await Host.InvokeAsync(() => Create(type));

            Assert.IsAssignableFrom(type, obj);
            // The generated fields are private instance fields, hence NonPublic.
            var unset = names.Where(n => type.GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj) == null).ToList();
            Assert.Empty(unset);
        }

        [Fact]
        public async Task LoginEntryIsBoundToItsViewModel()
        {
            await StartAppAsync();
            var page = await Host.InvokeAsync(() => new NewLoginPage());
            var vm = (NewLoginViewModel)page.BindingContext;

            // Host.Type reports whether the text could be typed; the binding then pushes the text
            // into OneTimePassword.
            Assert.True(await Host.InvokeAsync(() => Host.Type(page.FindByName("inputText"), "123456")));
            Assert.Equal("123456", vm.OneTimePassword);
            // Setting the property back to empty must reach the Entry's Text, which shows the
            // binding works in both directions.
            await Host.InvokeAsync(() => vm.OneTimePassword = "");
            Assert.Equal("", await Host.InvokeAsync(() => ((Entry)page.FindByName("inputText")).Text));
        }
    }
}
