using Microsoft.Maui.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace VallaTro.Extensions
{
    public static class PageAwareExtension
    {
        /// <summary>
        /// Lets you connect to the Element's ancestor (parent) Page's
        /// Appearing and Disappearing events.  Handy for arbitrary Elements (ie Cells)
        /// that need to know about Appearing/Disappearing but aren't necessarily Pages.
        /// </summary>
        public static void AttachLifecycleToPage(this Element element, EventHandler onAppearing = null, EventHandler onDisappearing = null)
        {
            // to prevent whatever code we've attached from being executed from within the constructor
            // run this in a Task (which by definition will not run until the constructor is complete)
            var t = new System.Threading.Tasks.Task(() =>
            {
                // if element is a Page itself, the Appearing and Disappearing events can be wired up directly
                Page elementPage = element.GetPage();

                // no Page can be found in this element's ancestry: nothing to attach
                if (elementPage == null)
                {
                    return;
                }

                if (onAppearing != null)
                {
                    elementPage.Appearing += onAppearing;
                }

                if (onDisappearing != null)
                {
                    elementPage.Disappearing += onDisappearing;
                }
            });

            // The task runs on a pool thread, so GetPage may block that thread, and with the
            // default timeout it waits without limit.
            t.Start();
        }

        /// <summary>
        /// Try to locate an element's parent Page.  This will work even for Elements that don't yet
        /// have a parent even if the Element's intended parent hierarchy resolves to a Page.
        /// </summary>
        public static Page GetPage(this Element element, int timeout = -1)
        {
            // A Page is its own page, so it returns at once without waiting.
            if (element is Page p)
            {
                return p;
            }

            // Walks one ancestor at a time until a Page is reached, waiting at each level whose
            // Parent is still null.
            do
            {
                if (element.Parent == null)
                {
                    // Element has no parent, so we need to wait for it to acquire one, or the chance to time out.
                    AutoResetEvent waiter = new AutoResetEvent(false);
                    PropertyChangedEventHandler handler = (sender, args) =>
                    {
                        var element = (Element)sender;
                        // Only assigning a non-null Parent wakes the waiter. Clearing Parent keeps
                        // it waiting.
                        if (args.PropertyName == nameof(element.Parent) && element.Parent != null)
                        {
                            waiter.Set();
                        }
                    };

                    element.PropertyChanged += handler;

                    // A timeout of -1 waits indefinitely. A finite timeout that expires raises
                    // TimeoutException.
                    if (!waiter.WaitOne(timeout))
                    {
                        throw new TimeoutException("Cannot find the parent of the element");
                    }

                    // Unsubscribes once the parent is known, so later Parent changes no longer
                    // signal this waiter.
                    element.PropertyChanged -= handler;
                }

                element = element.Parent;
            }
            while (!(element is Page));

            return (Page)element;
        }
    }
}
