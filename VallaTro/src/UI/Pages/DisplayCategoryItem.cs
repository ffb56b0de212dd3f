/*
 * Display wrapper for category and area-filter rows. It adds a text color, display names and a tap
 * command to CategoryItem, and copies its data from a CategoryItem or an AreaFilter through a JSON
 * round trip.
 */
using VallaTro.Models;
using VallaTro.Resx;
using Newtonsoft.Json;
using Microsoft.Maui.Controls;

namespace VallaTro.UI.Pages
{
    public class DisplayCategoryItem : CategoryItem
    {
        public int Count = 0;

        public bool UnCounted = true;

        private string _TextColor = "#1155A7";

        public string TextColor
        {
            get => _TextColor;
            set
            {
                _TextColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }

        private string _DisplayName;

        public string DisplayName
        {
            get => _DisplayName;
            set
            {
                _DisplayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        private string _OriDisplayName = "";

        /// <summary>
        /// The first read while empty substitutes the translated "catalogy" text and, as a side
        /// effect, turns TextColor from its default "#1155A7" to "#000000". Setting "" makes the
        /// next read do this again.
        /// </summary>
        public string OriDisplayName
        {
            get
            {
                if (_OriDisplayName == "")
                {
                    _OriDisplayName = Translator.Instance["catalogy"];
                    TextColor = "#000000";
                }

                return _OriDisplayName;
            }
            set => _OriDisplayName = value;
        }

        /// <summary>
        /// Serializing and then deserializing creates a separate DisplayCategoryItem that carries
        /// the source's JSON-serialized members; areaname is then copied directly.
        /// </summary>
        public static DisplayCategoryItem NewInstance(CategoryItem item)
        {
            var obj = JsonConvert.DeserializeObject<DisplayCategoryItem>(JsonConvert.SerializeObject(item));
            obj.areaname = item.areaname;
            return obj;
        }

        /// <summary>
        /// area_code goes into ctid, which is the field CouponBaseViewModel.AreaFilterId matches
        /// against.
        /// </summary>
        public static DisplayCategoryItem NewInstance(AreaFilter item)
        {
            var obj = JsonConvert.DeserializeObject<DisplayCategoryItem>(JsonConvert.SerializeObject(item));
            obj.areaname = item.area;
            obj.ctid = item.area_code;
            return obj;
        }

        /// <summary>
        /// Each read builds a new Command; executing it broadcasts "AREA_FILTER_CLICKED" with this
        /// item as the sender.
        /// </summary>
        public Command AreaFilterCommand => new(
            () =>
            {
                MessagingCenter.Send(this, "AREA_FILTER_CLICKED");
            }
        );
    }
}
