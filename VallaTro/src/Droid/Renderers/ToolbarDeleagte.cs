/*
 * Reads the content cards cached by the Braze SDK and sorts them by their postlocation extra into
 * info cards and home cards. It then answers the toolbar's questions about them: whether home
 * banners exist, whether info cards or unclicked info cards exist, and what image URL and link
 * each home card carries. Each public method first calls getBrazeCards, which rebuilds both lists
 * from the current cache, so every result reflects the cache at the moment of that call.
 */
using System;
using Com.Braze;
using Com.Braze.Models.Cards;
using System.Linq;
using Android.Content;
using Android.Graphics;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;
using System.Collections.Generic;
using Application = Android.App.Application;
using Java.Lang;

namespace VallaTro.Droid.Renderers
{
    /**
     * UIToolbarDelegate 實作 IToolbarDeleagte interface 實作的 function
     * 前版為此解法, 故保留
    */
    public class ToolbarDeleagte : Java.Lang.Object, IToolbarDeleagte
    {
        /// <summary>
        /// The info and home lists are rebuilt on every getBrazeCards call; unReadCards is rebuilt
        /// only when checkNewFeeds is asked for unread cards.
        /// </summary>
        private IList<Card> infoCards;
        private IList<Card> homeCards;
        private IList<Card> unReadCards;
        private static string postLocationKey = "postlocation";
        private static string info = "INFO";
        private static string home = "HOME";
        public bool checkBannerFeeds()
        {
            getBrazeCards(IToolbarDeleagte.BrazeType.Home);
            return (homeCards.Count > 0);
        }

        public bool checkNewFeeds(bool isGetUnRead)
        {
            /**
             * 呼叫 BrazeCall() 取得 cachedContentCards
             * */
            getBrazeCards(IToolbarDeleagte.BrazeType.Info);
            if (isGetUnRead)
            {
                // Unread means not yet clicked, and cards are kept in the order the cache returned
                // them.
                unReadCards = new List<Card>();
                foreach (Card tempCard in infoCards)
                {
                    if (!tempCard.IsClicked)
                    {
                        unReadCards.Add(tempCard);
                    }
                }
                return (unReadCards.Count > 0);
            }
            else
            {
                return (infoCards.Count > 0);
            }
        }

        public List<ShowHomeCard> getHomeCardList()
        {
            List<ShowHomeCard> temp = new List<ShowHomeCard>();
            getBrazeCards(IToolbarDeleagte.BrazeType.Home);
            foreach (Card c in homeCards)
            {
                ShowHomeCard showHomeCard = new ShowHomeCard();
                showHomeCard.id = c.Id;
                // Only image-only, captioned-image and short-news cards supply an image URL and
                // deeplink; a card of any other type is still added, carrying just its id.
                if (c is ImageOnlyCard imageOnlyCard)
                {
                    showHomeCard.imageUrl = imageOnlyCard.ImageUrl;
                    showHomeCard.deeplink = imageOnlyCard.Url;
                }
                else if (c is CaptionedImageCard captionedImageCard)
                {
                    showHomeCard.imageUrl = captionedImageCard.ImageUrl;
                    showHomeCard.deeplink = captionedImageCard.Url;
                }
                else if (c is ShortNewsCard shortNewsCard)
                {
                    showHomeCard.imageUrl = shortNewsCard.ImageUrl;
                    showHomeCard.deeplink = shortNewsCard.Url;
                }
                temp.Add(showHomeCard);
            }

            return temp;
        }

        private List<Card> getBrazeCards(IToolbarDeleagte.BrazeType type)
        {
            string postLocation = string.Empty;
            // Both lists are reset before reading, so if the SDK call throws, the counts reflect
            // only the cards sorted before the exception.
            infoCards = new List<Card>();
            homeCards = new List<Card>();

            try
            {
                foreach (Card c in Braze.GetInstance(Application.Context).CachedContentCards.ToList())
                {
                    if (c.Extras.ContainsKey(postLocationKey))
                    {
                        c.Extras.TryGetValue(postLocationKey, out postLocation);
                        // Values are compared exactly and case-sensitively against INFO and HOME;
                        // cards with any other value, or without the key, go into neither list.
                        if (postLocation.Equals(info))
                        {
                            infoCards.Add(c);
                        }
                        if (postLocation.Equals(home))
                        {
                            homeCards.Add(c);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                AppLog.Log.Debug($"Braze getContentCard Exception:{e}");
                
            }

            return (List<Card>)((type == IToolbarDeleagte.BrazeType.Home) ? homeCards : infoCards);
            
        }
        
    }
}
