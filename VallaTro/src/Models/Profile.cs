/*
 * Member attributes used to filter delivery. Unlike the array filters on news and popups, age,
 * cityCode and zipcode here are single strings.
 */
namespace VallaTro.Models
{
    /// <summary>
    /// 会員プロフィール（配信対象の絞込み用、SQLite）
    /// </summary>
    public class Profile
    {
        public string relation { get; set; }
        public string sex { get; set; }
        public string age { get; set; }
        public string cityCode { get; set; }
        public string zipcode { get; set; }
    }
}
