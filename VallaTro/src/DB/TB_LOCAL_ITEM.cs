/*
 * Holds one region row (code, name, sort position) built from a Local model. There is no try
 * block, so a null local throws to the caller.
 */
namespace VallaTro.DB
{
    public class TB_LOCAL_ITEM
    {
        public string local_cd { get; set; }
        public string local_nm { get; set; }
        public int sort_no { get; set; }

        public TB_LOCAL_ITEM()
        {
        }

        public TB_LOCAL_ITEM(Models.TeldaVo.Local local, int sort_no = 0)
        {
            local_cd = local.Local_cd;
            local_nm = local.Local_nm;
            this.sort_no = sort_no;
        }
    }
}
