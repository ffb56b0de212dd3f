/*
 * Holds one SQLite row of seven integer flags, each marked NotNull: six for user attributes plus
 * first_time.
 */
using SQLite;

namespace VallaTro.DB
{
    public class TB_USER_SEND_FLG
    {
        /// <summary>
        /// brand_name is an int flag here, not the brand's name text.
        /// </summary>
        [NotNull]
        public int brand_name { set; get; }
        [NotNull]
        public int brand_id { set; get; }
        [NotNull]
        public int kikicd { set; get; }
        [NotNull]
        public int frekbn { set; get; }
        [NotNull]
        public int tuser_id2 { set; get; }
        [NotNull]
        public int favnum { set; get; }
        [NotNull]
        public int first_time { set; get; }

        public TB_USER_SEND_FLG() { }

        /// <summary>
        /// Passing true sets every flag to 1, and passing false sets every flag to 0. The
        /// parameterless constructor also leaves all seven at 0, the same as the false case.
        /// </summary>
        public TB_USER_SEND_FLG(bool update)
        {
            if (update)
            {
                brand_name = 1;
                brand_id = 1;
                kikicd = 1;
                frekbn = 1;
                tuser_id2 = 1;
                favnum = 1;
                first_time = 1;
            }
            else
            {
                brand_name = 0;
                brand_id = 0;
                kikicd = 0;
                frekbn = 0;
                tuser_id2 = 0;
                favnum = 0;
                first_time = 0;
            }
        }
    }
}
