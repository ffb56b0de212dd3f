/*
 * Builds real pages on the hosted app's UI thread and reads their labels and buttons, so these
 * tests pass only when view-model values reach the page through its bindings. Each test starts the
 * shared app first. Pages are created and inspected inside Host.InvokeAsync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.StandIn;
using VallaTro.UI.Pages;
using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// ビューモデルの値が XAML のバインディングを通ってページの部品に届くことに依るアプリの決まり
    /// </summary>
    [Collection("Server")]
    public class BindingRuleTests
    {
        [Fact]
        public async Task CouponDetailShowsTheLoadedCouponAndEnablesUseOnlyWithACouponUrl()
        {
            await PageLoadTests.StartAppAsync();
            // 1000001: クーポンURLあり / 1000020: クーポンURLなし（サーバー stand-in の data.json）
            var withUrl = await Host.InvokeAsync(() => new NativeCouponDetailPage("1000001", "001"));
            var withoutUrl = await Host.InvokeAsync(() => new NativeCouponDetailPage("1000020", "001"));
            // Both pages load asynchronously, and waiting on PageVisible keeps the label reads
            // from seeing a page that has not loaded yet.
            await TestEnvironment.Until(() => withUrl.ViewModel.PageVisible && withoutUrl.ViewModel.PageVisible);

            var labels = await Host.InvokeAsync(() => withUrl.Descendants().OfType<Label>().Select(l => l.Text).ToList());
            Assert.Contains("和食処 さくら 新宿店", labels);
            Assert.Contains("申込No.1000001", labels);
            Assert.True(await Host.InvokeAsync(() => UseButton(withUrl).IsEnabled));
            // The use button is enabled only for the coupon whose data carries a coupon URL.
            Assert.False(await Host.InvokeAsync(() => UseButton(withoutUrl).IsEnabled));
        }

        [Fact]
        public async Task LabelsShowTheTranslatorsStrings()
        {
            await PageLoadTests.StartAppAsync();
            var texts = await Host.InvokeAsync(() => new AuthSetting().Descendants().OfType<Label>().Select(l => l.Text).ToList());
            Assert.Contains("端末認証", texts);
        }

        /// <summary>
        /// Single throws unless exactly one button has this text, so a duplicated or renamed button
        /// fails the test.
        /// </summary>
        static Button UseButton(Page page) => page.Descendants().OfType<Button>().Single(b => b.Text == "クーポンを使う");
    }
}
