// Stand-in for the Braze Android SDK (Com.Braze): the Braze instance, its content cards and its analytics.
// Content cards come from DataDirectory/braze_cards.json (the marketing side's campaign data), e.g.
//   [ { "id": "c1", "type": "captioned_image", "title": "...", "description": "...", "image_url": "https://...",
//       "url": "teldavoapp://HOM01", "clicked": false, "extras": { "postlocation": "HOME" } } ]
// types: image_only, captioned_image, short_news, text_announcement. A click in the content-cards view marks the card
// clicked in the file (read).
// Events (custom events, user changes, attributes) are appended to DataDirectory/braze_events.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;
using Com.Braze.Models.Cards;
using Com.Braze.Models.Outgoing;

namespace Com.Braze
{
    public class Braze : Java.Lang.Object
    {
        /// <summary>Folder of braze_cards.json and braze_events.log (the device sets it to its data folder).</summary>
        public static string DataDirectory = Path.Combine(Path.GetTempPath(), "vallatro-data");

        /// <summary>Every recorded event line (the device prints them).</summary>
        public static event Action<string> Logged;

        private static Braze instance;
        private IList<Card> cards;
        private string userId;

        public static Braze GetInstance(Context context) => instance ??= new Braze();

        public IList<Card> CachedContentCards => cards ??= ReadCards();

        /// <summary>
        /// Before ChangeUser this stub gives null, unlike Braze, which gives the current anonymous
        /// user.
        /// </summary>
        public BrazeUser CurrentUser => userId == null ? null : new BrazeUser(this, userId);

        public void RequestContentCardsRefresh()
        {
            // The refresh is synchronous here and reads only the local file, unlike Braze, which
            // fetches cards from its servers and delivers them to subscribers later.
            cards = ReadCards();
        }

        public void RequestContentCardsRefresh(bool fromOfflineStorage)
        {
            // fromOfflineStorage is ignored in this stub, so both overloads reread the file,
            // unlike Braze, where true reads only the cached cards.
            cards = ReadCards();
        }

        // カードのクリック: クリック済みにしてファイルにも残す（既読）
        internal void LogClick(Card card)
        {
            card.IsClicked = true;
            var path = Path.Combine(DataDirectory, "braze_cards.json");
            var all = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(path)).AsArray();
            foreach (var c in all.Where(c => (string)c["id"] == card.Id))
                c["clicked"] = true;
            File.WriteAllText(path, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            Record($"logClick {card.Id}");
        }

        public void ChangeUser(string userId)
        {
            this.userId = userId;
            Record($"changeUser {userId}");
        }

        public void LogCustomEvent(string eventName, BrazeProperties properties)
        {
            Record($"logCustomEvent {eventName} {properties}");
        }

        internal void Record(string line)
        {
            Directory.CreateDirectory(DataDirectory);
            File.AppendAllText(Path.Combine(DataDirectory, "braze_events.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {line}\n");
            Logged?.Invoke("braze: " + line);
        }

        private static IList<Card> ReadCards()
        {
            var path = Path.Combine(DataDirectory, "braze_cards.json");
            if (!File.Exists(path))
                return new List<Card>();
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            return doc.RootElement.EnumerateArray().Select(Card.FromJson).ToList();
        }
    }

    public class BrazeUser : Java.Lang.Object
    {
        private readonly Braze braze;

        internal BrazeUser(Braze braze, string userId)
        {
            this.braze = braze;
            UserId = userId;
        }

        public string UserId { get; }

        public bool SetCustomUserAttribute(string key, string value)
        {
            braze.Record($"setCustomUserAttribute {UserId} {key}={value}");
            return true;
        }
    }
}

namespace Com.Braze.Models.Outgoing
{
    public class BrazeProperties : Java.Lang.Object
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public BrazeProperties AddProperty(string key, string value)
        {
            properties[key] = value;
            return this;
        }

        public override string ToString() => JsonSerializer.Serialize(properties, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }
}

namespace Com.Braze.Models.Cards
{
    public class Card : Java.Lang.Object
    {
        public string Id { get; private set; }
        public bool IsClicked { get; internal set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        internal string LinkUrl { get; private set; }
        public IDictionary<string, string> Extras { get; private set; } = new Dictionary<string, string>();

        internal static Card FromJson(JsonElement e)
        {
            string Str(string name) => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            Card card = Str("type") switch
            {
                "image_only" => new ImageOnlyCard { ImageUrl = Str("image_url"), Url = Str("url") },
                "captioned_image" => new CaptionedImageCard { ImageUrl = Str("image_url"), Url = Str("url") },
                "short_news" => new ShortNewsCard { ImageUrl = Str("image_url"), Url = Str("url") },
                "text_announcement" => new TextAnnouncementCard { Url = Str("url") },
                _ => new Card(),
            };
            card.Id = Str("id");
            card.Title = Str("title");
            card.Description = Str("description");
            card.LinkUrl = Str("url");
            card.IsClicked = e.TryGetProperty("clicked", out var c) && c.ValueKind == JsonValueKind.True;
            if (e.TryGetProperty("extras", out var x) && x.ValueKind == JsonValueKind.Object)
                foreach (var p in x.EnumerateObject())
                    card.Extras[p.Name] = p.Value.ToString();
            return card;
        }
    }

    public class ImageOnlyCard : Card
    {
        public string ImageUrl { get; internal set; }
        public string Url { get; internal set; }
    }

    public class CaptionedImageCard : Card
    {
        public string ImageUrl { get; internal set; }
        public string Url { get; internal set; }
    }

    public class ShortNewsCard : Card
    {
        public string ImageUrl { get; internal set; }
        public string Url { get; internal set; }
    }

    public class TextAnnouncementCard : Card
    {
        public string Url { get; internal set; }
    }
}

namespace Com.Braze.UI.Actions
{
    public interface IAction { }

    /// <summary>The card's default action: open its URL (ACTION_VIEW).</summary>
    public class UriAction : Java.Lang.Object, IAction
    {
        public UriAction(string uri) { Uri = uri; }
        public string Uri { get; }
        public void Execute(Context context) => context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(Uri)));
    }
}

namespace Com.Braze.UI.Contentcards.Listeners
{
    public interface IContentCardsActionListener
    {
        bool OnContentCardClicked(Context context, Card card, Com.Braze.UI.Actions.IAction cardAction);
        void OnContentCardDismissed(Context context, Card card);
    }
}

namespace Com.Braze.UI.Contentcards.Managers
{
    public class BrazeContentCardsManager
    {
        public static BrazeContentCardsManager Instance { get; } = new BrazeContentCardsManager();
        public Com.Braze.UI.Contentcards.Listeners.IContentCardsActionListener ContentCardsActionListener { get; set; }
    }
}

namespace Com.Braze.UI.Contentcards
{
    /// <summary>
    /// The view of Braze's ContentCardsFragment: one row per cached card (● = not clicked yet); a tap logs the click and
    /// hands the card to the app's action listener, else runs the card's default action.
    /// </summary>
    public class ContentCardsView : Android.Views.View, Microsoft.Maui.StandIn.Host.IScreenLines
    {
        private readonly Context context;

        public ContentCardsView(Context context) { this.context = context; }

        public IEnumerable<Microsoft.Maui.StandIn.ScreenLine> ScreenLines()
        {
            var braze = Braze.GetInstance(context);
            var cards = braze.CachedContentCards;
            if (cards.Count == 0)
                yield return new Microsoft.Maui.StandIn.ScreenLine("[cards] We have no updates. Please check again later.", null);
            foreach (var card in cards)
            {
                var text = string.Join(" ", new[] { card.Title, card.Description }.Where(t => !string.IsNullOrEmpty(t))) is { Length: > 0 } t ? t : (card as Models.Cards.ImageOnlyCard)?.ImageUrl;
                yield return new Microsoft.Maui.StandIn.ScreenLine($"[card{(card.IsClicked ? "" : " ●")}] {text}", (Action)(() =>
                {
                    braze.LogClick(card);
                    var action = card.LinkUrl == null ? null : new Com.Braze.UI.Actions.UriAction(card.LinkUrl);
                    var listener = Managers.BrazeContentCardsManager.Instance.ContentCardsActionListener;
                    if (listener?.OnContentCardClicked(context, card, action) != true)
                        action?.Execute(context);
                }));
            }
        }
    }
}
