// Stand-in for the Braze Android SDK (Com.Braze): the Braze instance, its content cards and its analytics.
// Content cards come from DataDirectory/braze_cards.json (the marketing side's campaign data), e.g.
//   [ { "id": "c1", "type": "captioned_image", "image_url": "https://...", "url": "teldavoapp://HOM01",
//       "clicked": false, "extras": { "postlocation": "HOME" } } ]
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

        public BrazeUser CurrentUser => userId == null ? null : new BrazeUser(this, userId);

        public void RequestContentCardsRefresh()
        {
            cards = ReadCards();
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
        public bool IsClicked { get; private set; }
        public IDictionary<string, string> Extras { get; private set; } = new Dictionary<string, string>();

        internal static Card FromJson(JsonElement e)
        {
            string Str(string name) => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
            Card card = Str("type") switch
            {
                "image_only" => new ImageOnlyCard { ImageUrl = Str("image_url"), Url = Str("url") },
                "captioned_image" => new CaptionedImageCard { ImageUrl = Str("image_url"), Url = Str("url") },
                "short_news" => new ShortNewsCard { ImageUrl = Str("image_url"), Url = Str("url") },
                _ => new Card(),
            };
            card.Id = Str("id");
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
}
