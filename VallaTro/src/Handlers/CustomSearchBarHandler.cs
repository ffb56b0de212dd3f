/*
 * Builds the native Android search view for a MAUI SearchBar with custom styling. The bar stays
 * expanded, its underline plate is transparent, the magnifier icon and hint text are grey, the
 * icon margins are cleared, and the close button uses an app drawable at half scale.
 * ConnectHandler then lifts the width cap. DisconnectHandler disposes the native view before the
 * base teardown runs.
 */
using Microsoft.Maui.Controls;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Handlers;
using View = Android.Views.View;
using Color = Android.Graphics.Color;
using AndroidX.AppCompat.Widget;

namespace VallaTro.Handlers
{
    public class CustomSearchBarHandler:SearchBarHandler
    {
        protected override AndroidX.AppCompat.Widget.SearchView CreatePlatformView()
        {
            var searchView = new AndroidX.AppCompat.Widget.SearchView(Context);
            searchView.SetIconifiedByDefault(false);//searchバーが狭くなることを防ぐ

            // Set the underline color to transparent
            int underlineId = Resource.Id.search_plate;
            // The inner views are looked up by the AppCompat SearchView's own resource ids; this
            // one is the plate behind the text field.
            View underlineView = searchView.FindViewById(underlineId);
            underlineView.SetBackgroundColor(Color.Transparent); // アンダーラインの色を透明に設定

            // Change the color of the search icon to grey
            int searchIconId = Resource.Id.search_mag_icon;
            ImageView searchIcon = searchView.FindViewById<ImageView>(searchIconId);
            searchIcon.SetColorFilter(Color.Rgb(204, 204, 204)); // 虫眼鏡部分の色
            // SetMargins clears the left, top, right and bottom margins. MarginStart is zeroed as
            // well, because a relative start margin takes precedence over left when it is set.
            ViewGroup.MarginLayoutParams layoutParams = (ViewGroup.MarginLayoutParams)searchIcon.LayoutParameters;
            layoutParams.SetMargins(0, 0, 0, 0); // 余白を0に設定
            layoutParams.MarginStart = 0; // 左外側の余白を0に設定


            //Change the hint text color
            int hintTextId = Resource.Id.search_src_text;
            TextView hintTextView = searchView.FindViewById<TextView>(hintTextId);
            hintTextView.SetHintTextColor(Color.Rgb(204, 204, 204));// ヒントテキストの色

            int closeButtonId = Resource.Id.search_close_btn;
            ImageView closeButton = searchView.FindViewById<ImageView>(closeButtonId);
            // Swaps the close button image for the app's own drawable; the scaling below then
            // shrinks it to half size in both directions.
            closeButton.SetImageResource(VallaTro.Resource.Drawable.common_close_editable_icon);
            closeButton.ScaleX = 0.5f; // 水平方向に50%に縮小
            closeButton.ScaleY = 0.5f; // 垂直方向に50%に縮小
            return searchView;
        }

        protected override void ConnectHandler(AndroidX.AppCompat.Widget.SearchView platformView)
        {
            base.ConnectHandler(platformView);
           
            // SearchView caps its width by default; int.MaxValue lets it fill whatever width MAUI
            // lays out.
            platformView.MaxWidth = int.MaxValue;
        }

        protected override void DisconnectHandler(AndroidX.AppCompat.Widget.SearchView platformView)
        {
            platformView.Dispose();
            base.DisconnectHandler(platformView);
        }


    }
}
