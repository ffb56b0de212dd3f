/*
 * Hand-written drawable IDs merged into the partial Resource.Drawable class, so code can name
 * these images the way it names generated resources. Each value is a const, so it is copied into
 * the code that uses it at compile time. It must equal the ID that the built app gives that
 * drawable; a mismatch loads the wrong image or none. A name that is also declared in another part
 * of the class does not compile.
 */
namespace VallaTro
{
    /// <summary>
    /// Resources/drawable の ID（Resource.Designer.cs に無い画像）
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            // placeholder: 画像を読めなかったときの代わり（MyImageLoaderSourceHandler）、common_close_editable_icon: 検索バーの消去ボタン、
            // map_icon_01..12: 近くの特典のピン（カテゴリ別）、tab_*_on / tab_*_off: 下のタブ（選択中 / 未選択）
            public const int placeholder = 0x7F080100;
            public const int common_close_editable_icon = 0x7F080101;
            /// <summary>
            /// Twelve pin constants, map_icon_01 to map_icon_12. Adding a category pin means adding
            /// both a drawable and a constant.
            /// </summary>
            public const int map_icon_01 = 0x7F080102;
            public const int map_icon_02 = 0x7F080103;
            public const int map_icon_03 = 0x7F080104;
            public const int map_icon_04 = 0x7F080105;
            public const int map_icon_05 = 0x7F080106;
            public const int map_icon_06 = 0x7F080107;
            public const int map_icon_07 = 0x7F080108;
            public const int map_icon_08 = 0x7F080109;
            public const int map_icon_09 = 0x7F08010A;
            public const int map_icon_10 = 0x7F08010B;
            public const int map_icon_11 = 0x7F08010C;
            public const int map_icon_12 = 0x7F08010D;
            /// <summary>
            /// Five on/off pairs follow, one pair each for the home, heart, glass, position and
            /// site tabs.
            /// </summary>
            public const int tab_home_on = 0x7F08010E;
            public const int tab_home_off = 0x7F08010F;
            public const int tab_heart_on = 0x7F080110;
            public const int tab_heart_off = 0x7F080111;
            public const int tab_glass_on = 0x7F080112;
            public const int tab_glass_off = 0x7F080113;
            public const int tab_position_on = 0x7F080114;
            public const int tab_position_off = 0x7F080115;
            public const int tab_site_on = 0x7F080116;
            public const int tab_site_off = 0x7F080117;
        }
    }
}
