// Stand-in for Android (Mono.Android): View, ViewGroup, LayoutInflater and menus. Plain: a view keeps its values and
// children and draws nothing. The app's layout resources are what the device program says each layout id holds.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View() { }
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public ViewGroup Parent { get; internal set; }
        public int Id { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public int Top { get; set; }
        public int Height { get; set; }
        public int MinimumWidth { get; private set; }
        public int MinimumHeight { get; private set; }
        public Color BackgroundColor { get; private set; }
        public Drawable Background { get; private set; }
        public Resources Resources => (Context ?? Android.App.Application.Context).Resources;

        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        /// <summary>
        /// Padding is dropped in this stub, unlike Android, which keeps it for layout and for the
        /// padding getters.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }

        public View FindViewById(int id) => id == Id ? this : (this as ViewGroup)?.FindChild(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        /// <summary>Runs the action on the UI thread's next turn (or now, off it).</summary>
        public bool Post(Action action)
        {
            var ui = SynchronizationContext.Current;
            if (ui == null) action(); else ui.Post(_ => action(), null);
            return true;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup() { }
        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child) => AddView(child, child.LayoutParameters ?? new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));

        public void AddView(View child, LayoutParams layoutParams)
        {
            // A child that already has a parent is moved here, unlike Android, which throws
            // IllegalStateException until the child is removed from its old parent.
            child.Parent?.RemoveView(child);
            child.LayoutParameters = layoutParams;
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View child)
        {
            if (child.Parent == this) child.Parent = null;
            children.Remove(child);
        }

        internal View FindChild(int id)
        {
            foreach (var child in children)
                if (child.FindViewById(id) is View found) return found;
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get; set; }

            public void SetMargins(int left, int top, int right, int bottom) => (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }

    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 0x10,
        End = 0x800005,
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem GetItem(int index);
        int Size();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetChecked(bool isChecked);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>The app's layouts by resource id (the device program fills it).</summary>
        public static Dictionary<int, Func<Context, View>> Layouts = new Dictionary<int, Func<Context, View>>();

        private readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            if (!Layouts.TryGetValue(resource, out var layout))
                throw new InvalidOperationException($"Resources$NotFoundException: layout 0x{resource:X8}");
            var view = layout(context);
            if (root != null && attachToRoot) root.AddView(view);
            // This stub always returns the inflated view, unlike Android, which returns root when
            // root is given and attachToRoot is true.
            return view;
        }
    }
}
