// Stand-in for AndroidX (AppCompat, DrawerLayout, Fragment) and Material (BottomNavigationView): the widgets and the
// fragment that the app's renderers and handlers make or derive from. Plain: they keep their values and draw nothing.
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
    }

    /// <summary>The search field with its library parts (appcompat's abc_search_view: the plate, the magnifier, the text, the close button).</summary>
    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context)
        {
            int Id(string name) => context.Resources.GetIdentifier(name, "id", context.PackageName);
            var plate = new LinearLayout(context) { Id = Id("search_plate") };
            // This stub builds the search parts in code rather than inflating appcompat's layout,
            // and an id missing from the app's Resource class comes out as 0 on each of them.
            AddView(new ImageView(context) { Id = Id("search_mag_icon") }, new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));
            AddView(plate);
            plate.AddView(new EditText(context) { Id = Id("search_src_text") });
            plate.AddView(new ImageView(context) { Id = Id("search_close_btn") });
        }

        public bool IconifiedByDefault { get; private set; } = true;
        public int MaxWidth { get; set; }

        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;

        class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public int Gravity { get; set; }
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        /// <summary>The activity the fragment is attached to.</summary>
        public Context Context { get; set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public static class LabelVisibilityMode
    {
        public const int LabelVisibilityUnlabeled = 2;
    }

    /// <summary>The bottom tab bar. Setting SelectedItemId is a tap on that item: the listener decides whether it is selected.</summary>
    public class BottomNavigationView : FrameLayout
    {
        private readonly MenuImpl menu = new MenuImpl();
        private IOnItemSelectedListener listener;

        public BottomNavigationView(Context context) : base(context) { }

        public IMenu Menu => menu;
        public ColorStateList ItemIconTintList { get; set; }
        public bool ItemHorizontalTranslationEnabled { get; set; } = true;
        public int LabelVisibilityMode { get; set; } = -1;
        public int ItemIconSize { get; set; } = 24;

        public int SelectedItemId
        {
            get => menu.Items.Find(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = menu.Items.Find(i => i.ItemId == value);
                if (item != null && listener?.OnNavigationItemSelected(item) != false) item.SetChecked(true);
            }
        }

        public void SetOnItemSelectedListener(IOnItemSelectedListener listener) => this.listener = listener;

        public interface IOnItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        private sealed class MenuImpl : IMenu
        {
            public readonly List<MenuItem> Items = new List<MenuItem>();

            /// <summary>
            /// This stub ignores groupId and order and keeps items in the order they were added,
            /// unlike Android, which sorts menu items by their order value.
            /// </summary>
            public IMenuItem Add(int groupId, int itemId, int order, string title)
            {
                var item = new MenuItem(this, itemId);
                item.SetTitle(title);
                Items.Add(item);
                return item;
            }

            public IMenuItem GetItem(int index) => Items[index];
            public int Size() => Items.Count;
        }

        private sealed class MenuItem : Java.Lang.Object, IMenuItem
        {
            private readonly MenuImpl menu;

            public MenuItem(MenuImpl menu, int itemId) { this.menu = menu; ItemId = itemId; }

            public int ItemId { get; }
            public Java.Lang.ICharSequence TitleFormatted { get; private set; }
            public bool IsChecked { get; private set; }
            public int IconRes { get; private set; }

            public IMenuItem SetTitle(string title) { TitleFormatted = title == null ? null : new Java.Lang.String(title); return this; }
            public IMenuItem SetIcon(int iconRes) { IconRes = iconRes; return this; }

            // 下のタブは一つだけが選ばれる
            public IMenuItem SetChecked(bool isChecked)
            {
                if (isChecked) menu.Items.ForEach(i => i.IsChecked = false);
                IsChecked = isChecked;
                return this;
            }
        }
    }
}
