namespace VallaTro
{
    /// <summary>
    /// Resources の ID（Resource.Designer.cs に無い、AndroidX の SearchView の部品）
    /// </summary>
    public partial class Resource
    {
        public partial class Id
        {
            // abc_search_view: 下線の部分、虫眼鏡、入力欄、消去ボタン（CustomSearchBarHandler）
            public const int search_plate = 0x7F0A0100;
            /// <summary>
            /// These must match the IDs in the built SearchView layout, or FindViewById returns
            /// null.
            /// </summary>
            public const int search_mag_icon = 0x7F0A0101;
            public const int search_src_text = 0x7F0A0102;
            public const int search_close_btn = 0x7F0A0103;
        }
    }
}
