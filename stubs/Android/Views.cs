// Stand-in for Android (Mono.Android): View, ViewGroup and LayoutInflater. The app's layout resources (res/layout, not in
// the tree) are what the device program says each layout id holds.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public ViewGroup Parent { get; internal set; }
    }

    public class ViewGroup : View
    {
        public void RemoveView(View child)
        {
            if (child.Parent == this) child.Parent = null;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>The app's layouts by resource id (the device program fills it).</summary>
        public static Dictionary<int, Func<Context, View>> Layouts = new Dictionary<int, Func<Context, View>>();

        private readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            if (!Layouts.TryGetValue(resource, out var layout))
                throw new InvalidOperationException($"Resources$NotFoundException: layout 0x{resource:X8}");
            var view = layout(context);
            if (root != null && attachToRoot) view.Parent = root;
            return view;
        }
    }
}
