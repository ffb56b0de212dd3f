using System.Collections.Generic;

namespace VallaTro
{
    /// <summary>
    /// アプリ共通定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// タブ画面ID
        /// </summary>
        public enum tabPageID
        {
            /// <summary>
            /// Declaration order makes HOM01 = 0 through NEI01 = 3. Inserting a member shifts the
            /// value of every later one.
            /// </summary>
            HOM01,
            FAV01,
            CAT01,
            NEI01,
        }

        /// <summary>
        /// グルメカテゴリ（ctgr_id = 165）
        /// </summary>
        public static readonly List<int?> Gourmet_cd = new List<int?> { 165 };

        /// <summary>
        /// 検索ログを送らない生活カテゴリのID
        /// </summary>
        public static readonly List<string> life_category = new List<string>();
    }
}
