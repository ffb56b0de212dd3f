/*
 * Holds one district row: its code and name, the prefecture code it belongs to, and a sort
 * position.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
namespace VallaTro.DB
{
    public class TB_DISTRICT_ITEM
    {
        /// <summary>  
        /// 地区コードを取得します。  
        /// </summary>
        public string district_cd { get; set; }

        /// <summary>  
        /// 地区名を取得します。  
        /// </summary>
        public string district_name { get; set; }

        /// <summary>
        /// 県コード
        /// </summary>
        public int ken_cd { get; set; }

        /// <summary>
        /// ソート順
        /// </summary>
        public int sort_no { get; set; }

        public TB_DISTRICT_ITEM() { }

        /// <summary>
        /// Only code and name are read from the district. ken_cd and sort_no come from the caller,
        /// and sort_no defaults to 0.
        /// </summary>
        public TB_DISTRICT_ITEM(VallaTro.Models.TeldaVo.District district,int ken_cd, int sort_no = 0)
        {
            this.district_cd = district.District_cd;
            this.district_name = district.District_name;
            this.ken_cd = ken_cd;
            this.sort_no = sort_no;
        }
    }
}
