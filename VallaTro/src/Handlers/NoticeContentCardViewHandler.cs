/*
 * Shows a Braze content card layout, inflated from an Android resource, as the native view for
 * NoticeContentCardView, and routes card taps into the notice list view model. Each
 * CreatePlatformView makes a new view model, asks Braze to refresh content cards, and installs a
 * listener holding that view model on the shared BrazeContentCardsManager. As a result, the most
 * recently created handler receives every click. The inflated view is cached in a static field,
 * detached from its old parent before reuse, and cleared when its owning handler disconnects.
 */
using System;
using Microsoft.Maui.Controls;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Handlers;
using View = Android.Views.View;
using Microsoft.Maui.Platform;
using VallaTro.Android;
using Com.Braze.Models.Cards;
using Com.Braze.UI.Contentcards.Managers;
using Com.Braze;
using Com.Braze.UI.Contentcards.Listeners;
using Com.Braze.UI.Actions;
using VallaTro.UI.Pages;
using VallaTro.Resx;

namespace VallaTro.Handlers
{
    public class NoticeContentCardViewHandler : ViewHandler<UI.Views.NoticeContentCardView, View>
    {
        private static View View;
        /// <summary>
        /// Replaced on every CreatePlatformView and handed to the new click listener.
        /// </summary>
        private NoticeListViewModel viewModel;

        public NoticeContentCardViewHandler() : base(PropertyMapper)
        {
        }

        protected override View CreatePlatformView()
        {
            // The cached view may still belong to a previous parent, and Android allows a view
            // only one parent.
            View?.RemoveFromParent();
            viewModel = new NoticeListViewModel();
            var mainActivity = MainActivity.Instance;
            Braze.GetInstance(MainActivity.Instance).RequestContentCardsRefresh(false);
            // The manager is a single shared instance, so this assignment replaces any listener
            // installed by an earlier handler.
            BrazeContentCardsManager.Instance.ContentCardsActionListener = new ContentCardsActionListener(viewModel);
            if (View == null)
                View = mainActivity.LayoutInflater.Inflate(Resource.Layout.BrazeContentCard, null, false);
            return View;
        }




        protected override void ConnectHandler(View platformView)
        {
            base.ConnectHandler(platformView);
        }

        protected override void DisconnectHandler(View platformView)
        {
            // Clears the cache only if it still points at this view, so the view about to be
            // disposed is never reused.
            if (View == platformView)
                View = null;
            platformView.Dispose();
            base.DisconnectHandler(platformView);
        }

        

        public static IPropertyMapper<UI.Views.NoticeContentCardView, NoticeContentCardViewHandler> PropertyMapper =
            new PropertyMapper<UI.Views.NoticeContentCardView, NoticeContentCardViewHandler>(ViewHandler.ViewMapper);

        /// <summary>
        /// Receives Braze card events. A dismissal triggers a content card refresh, and a click on
        /// a card meant for this screen is passed to the view model's ToNoticeDetailCommand.
        /// </summary>
        public class ContentCardsActionListener : Java.Lang.Object, IContentCardsActionListener
        {
            private NoticeListViewModel viewModel;
            public ContentCardsActionListener(NoticeListViewModel vm)
            {
                viewModel = vm;
            }

            public void OnContentCardDismissed(global::Android.Content.Context context, Com.Braze.Models.Cards.Card card)
            {
                Braze.GetInstance(MainActivity.Instance).RequestContentCardsRefresh(false);
            }

            /// <summary>
            /// Returning false leaves the click to Braze's default handling. A card whose
            /// postlocation extra exists but is not INFO returns false before anything else, while
            /// a card without that extra is still handled here. Every field starts as an empty
            /// string, and only the fields each card type carries are filled: an image-only card
            /// gives a url and an image, and a text announcement gives no image.
            /// </summary>
            public bool OnContentCardClicked(global::Android.Content.Context context, Com.Braze.Models.Cards.Card card, IAction cardAction)
            {
                String id = card.Id;
                String title = "";
                String description = "";
                String url = "";
                String imageUrl = "";

                String extra_value = "";
                if (card.Extras.ContainsKey("postlocation"))
                {
                    card.Extras.TryGetValue("postlocation", out extra_value);
                    // Equals is ordinal and case-sensitive, so a value of info does not match
                    // INFO.
                    if (extra_value.Equals("INFO") == false)
                    {
                        return false;
                    }
                }

                //Handle the logic for different types of cards based on the information.
                if (card is ImageOnlyCard imageOnlyCard)
                {
                    url = imageOnlyCard.Url;

                    imageUrl = imageOnlyCard.ImageUrl;
                }
                else if (card is CaptionedImageCard captionedImageCard)
                {
                    title = captionedImageCard.Title;
                    description = captionedImageCard.Description;
                    url = captionedImageCard.Url;
                    imageUrl = captionedImageCard.ImageUrl;
                }
                else if (card is TextAnnouncementCard textAnnouncementCard)
                {
                    title = textAnnouncementCard.Title;
                    url = textAnnouncementCard.Url;
                    description = textAnnouncementCard.Description;
                }
                else if (card is ShortNewsCard shortNewsCard)
                {
                    title = shortNewsCard.Title;
                    url = shortNewsCard.Url;
                    description = shortNewsCard.Description;
                    imageUrl = shortNewsCard.ImageUrl;


                }


                //Handle custom links

                if (viewModel != null)
                {
                    // viewModel is the one given to this listener at creation, so the click goes
                    // to the handler instance that installed it.
                    viewModel.ToNoticeDetailCommand(id, title, description, url, imageUrl);
                }



                // The click has been handled here.
                return true;
            }
        }

    }
}
