namespace VallaTro
{
    /// <summary>
    /// Resources/layout の ID（Resource.Designer.cs に無いレイアウト）
    /// </summary>
    public partial class Resource
    {
        public partial class Layout
        {
            // BrazeContentCard.xml: Braze の ContentCardsFragment だけを置いたお知らせ一覧
            public const int BrazeContentCard = 0x7F0C0100;

            // homePageBanner.xml: ホームのバナー領域（HomeBannerViewHandler が Inflate）
            public const int homePageBanner = 0x7F0C0101;
        }
    }
}
