/*
 * Holds the bindable state of a coupon list page. This covers the selected area and its index in
 * areas, visibility flags for the category and area-filter selectors and bars, the chosen category
 * and area-filter ids with their display names, and the coupon rows. Setting an id resolves its
 * name by ctid from CategoryItems or AreaFilterItems, so those collections must be filled first.
 * Language, CouponVersion and the collection properties other than AreaFilterItemsFin are plain
 * auto-properties without change notification.
 */
using VallaTro.AppLog;
using VallaTro.AppNet.Api;
using VallaTro.Models;
using VallaTro.Resx;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace VallaTro.UI.Pages
{
    public class CouponBaseViewModel : BaseViewModel
    {
        public int Language { get; set; }
        private string _Area;

        /// <summary>
        /// Setting Area also recomputes SelectedAreaIndex from areas: AppResources.kanto gives 2,
        /// "FOCUSED_ITEMS" gives 11, and a value not in the array gives -1.
        /// </summary>
        public string Area
        {
            get => _Area;
            set
            {
                _Area = value;
                OnPropertyChanged(nameof(Area));
                SelectedAreaIndex = Array.IndexOf(areas, value);
            }
        }

        private int _SelectedAreaIndex;

        public int SelectedAreaIndex
        {
            get => _SelectedAreaIndex;
            set
            {
                _SelectedAreaIndex = value;
                OnPropertyChanged(nameof(SelectedAreaIndex));
            }
        }

        private bool _CategorySelectViewVisible;

        public bool CategorySelectViewVisible
        {
            get => _CategorySelectViewVisible;
            set
            {
                _CategorySelectViewVisible = value;
                OnPropertyChanged(nameof(CategorySelectViewVisible));
            }
        }

        private bool _AreaFiltersSelectViewVisible;

        public bool AreaFiltersSelectViewVisible
        {
            get => _AreaFiltersSelectViewVisible;
            set
            {
                _AreaFiltersSelectViewVisible = value;
                OnPropertyChanged(nameof(AreaFiltersSelectViewVisible));
            }
        }

        private bool _CategoryBarViewVisible = true; // 最初は一旦表示

        public bool CategoryBarViewVisible
        {
            get => _CategoryBarViewVisible;
            set
            {
                _CategoryBarViewVisible = value;
                OnPropertyChanged(nameof(CategoryBarViewVisible));
            }
        }

        private bool _AreaFilterBarViewVisible = false;

        public bool AreaFilterBarViewVisible
        {
            get => _AreaFilterBarViewVisible;
            set
            {
                _AreaFilterBarViewVisible = value;
                OnPropertyChanged(nameof(AreaFilterBarViewVisible));
            }
        }

        public CouponVersionResponse CouponVersion { get; set; }
        public ObservableCollection<DisplayCategoryItem> CategoryItems { get; set; } = [];
        public ObservableCollection<DisplayCategoryItem> AreaFilterItems { get; set; } = [];

        /// <summary>
        /// The only collection property that notifies when its instance is replaced; the others
        /// rely on ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<DisplayCategoryItem> AreaFilterItemsFin
        {
            get => _AreaFilterItemsFin;
            set
            {
                _AreaFilterItemsFin = value;
                OnPropertyChanged(nameof(AreaFilterItemsFin));
            }
        }

        private ObservableCollection<DisplayCategoryItem> _AreaFilterItemsFin = [];
        public ObservableCollection<DisplayCouponBaseItem> CouponItems { get; set; } = [];

        private string _CategoryId;

        /// <summary>
        /// null shows the translated "catalogy_selecte" placeholder, and an id with no match in
        /// CategoryItems gives a null name. The name passes through CategoryName's setter, so it is
        /// dropped while CategoryBarViewVisible is false.
        /// </summary>
        public string CategoryId
        {
            get => _CategoryId;
            set
            {
                _CategoryId = value;
                CategoryName = value == null
                    ? Resx.Translator.Instance["catalogy_selecte"]
                    : CategoryItems.FirstOrDefault(e => e.ctid == value)?.DisplayName;
                OnPropertyChanged(nameof(CategoryId));
            }
        }

        private string _CategoryName;

        /// <summary>
        /// Stores and notifies only while CategoryBarViewVisible is true; assignments made while
        /// the bar is hidden are discarded, not deferred.
        /// </summary>
        public string CategoryName
        {
            get => _CategoryName;
            set
            {
                if (CategoryBarViewVisible)
                {
                    _CategoryName = value;
                    OnPropertyChanged(nameof(CategoryName));
                }
            }
        }

        private string _AreaFilterId;

        /// <summary>
        /// Resolves against AreaFilterItems, not AreaFilterItemsFin;
        /// DisplayCategoryItem.NewInstance(AreaFilter) copies area_code into ctid so this lookup
        /// can match. Unlike CategoryName, AreaFilterName is always updated.
        /// </summary>
        public string AreaFilterId
        {
            get => _AreaFilterId;
            set
            {
                _AreaFilterId = value;
                AreaFilterName = value == null
                    ? Resx.Translator.Instance["area_filter_selecte"]
                    : AreaFilterItems.FirstOrDefault(e => e.ctid == value)?.DisplayName;
                OnPropertyChanged(nameof(AreaFilterId));
            }
        }

        private string _AreaFilterName;

        public string AreaFilterName
        {
            get => _AreaFilterName;
            set
            {
                _AreaFilterName = value;
                OnPropertyChanged(nameof(AreaFilterName));
            }
        }
        
        private Microsoft.Maui.Graphics.Color _BoxViewColor;

        public Microsoft.Maui.Graphics.Color BoxViewColor
        {
            get => _BoxViewColor;
            set
            {
                _BoxViewColor = value;
                OnPropertyChanged(nameof(BoxViewColor));
            }
        }

        private DisplayCouponBaseItem _SelectedCouponItem;
        
        public DisplayCouponBaseItem SelectedCouponItem
        {
            get => _SelectedCouponItem;
            set
            {
                _SelectedCouponItem = value;
                OnPropertyChanged(nameof(SelectedCouponItem));
            }
        }

        /// <summary>
        /// Array order defines SelectedAreaIndex: twelve entries, with AppResources.zenkoku at 10
        /// and the literal "FOCUSED_ITEMS" at 11.
        /// </summary>
        protected string[] areas =
        [
            AppResources.hokkaido,
            AppResources.tohoku,
            AppResources.kanto,
            AppResources.koushinetsu,
            AppResources.hokurikuTokai,
            AppResources.kinki,
            AppResources.cyuugoku,
            AppResources.shikoku,
            AppResources.kyushu,
            AppResources.okinawa,
            AppResources.zenkoku,
            "FOCUSED_ITEMS"
        ];
    }
}
