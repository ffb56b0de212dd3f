/*
 * Holds one prefecture-level row built from a Ken model, tagged with the local_cd of its region
 * and a sort position.
 */
namespace VallaTro.DB
{
    public class TB_KEN_ITEM
    {
        public int? ken_cd { get; set; }
        public string ken_nm { get; set; }
        public string local_cd { get; set; }
        public int sort_no { get; set; }

        public TB_KEN_ITEM() { }

        public TB_KEN_ITEM(Models.TeldaVo.Ken ken, string local_cd, int sort_no = 0)
        {
            ken_cd = ken.Ken_cd;
            ken_nm = ken.Ken_name;
            this.local_cd = local_cd;
            this.sort_no = sort_no;
        }
    }
}
