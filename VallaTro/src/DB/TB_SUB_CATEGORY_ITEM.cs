/*
 * Holds one sub-category row built from a SubCategory model, linked to its parent category and
 * ordered by sort_no.
 */
namespace VallaTro.DB
{
    public class TB_SUB_CATEGORY_ITEM
    {
        public int? SCtgr_id { get; set; }
        public string Cat_nm { get; set; }
        public string Url { get; set; }
        public int? St_dt { get; set; }
        public int? Ed_dt { get; set; }
        public int ctgr_id { get; set; }
        public int sort_no { get; set; }

        public TB_SUB_CATEGORY_ITEM()
        {
        }

        public TB_SUB_CATEGORY_ITEM(Models.TeldaVo.SubCategory subCategory, int ctgr_id, int sort_no = 0)
        {
            // SCtgr_id takes the sub-category's own Ctgr_id, while ctgr_id below stores the parent
            // id passed by the caller. St_dt and Ed_dt are copied as-is, nulls included.
            SCtgr_id = subCategory.Ctgr_id;
            Cat_nm = subCategory.Cat_nm;
            Url = subCategory.Url;
            St_dt = subCategory.St_dt;
            Ed_dt = subCategory.Ed_dt;
            this.ctgr_id = ctgr_id;
            this.sort_no = sort_no;
        }
    }
}
