/*
 * Holds one category row for local storage: a nullable id, name, redirect URL and URL flag, start
 * and end times, and a sort position. The second constructor copies each of these fields from a
 * TeldaVo.Category. It takes sort_no as a separate argument, and the parameterless constructor
 * leaves every field at its default.
 */
using Microsoft.Maui.Controls;
using System.ComponentModel;
using Microsoft.Maui;
namespace VallaTro.DB
{
    public class TB_CATEGORY_ITEM
    {
        /// <summary>  
        /// カテゴリーID  
        /// </summary>
        public int? Ctgr_id { get; set; }

        /// <summary>  
        /// カテゴリー名  
        /// </summary>
        public string Cat_nm { get; set; }

        /// <summary>  
        /// リダイレクトURL  
        /// </summary>
        public string Url { get; set; }

        /// <summary>  
        /// リダイレクトURLフラグ
        /// </summary>
        public int? Url_flag { get; set; }

        /// <summary>  
        /// 開始日時（ ms ）  
        /// </summary>
        public long? St_dt { get; set; }

        /// <summary>  
        /// 終了日時（ ms ）  
        /// </summary>
        public long? Ed_dt { get; set; }

        /// <summary>
        /// ソート順
        /// </summary>
        public int sort_no { get; set; }
        public TB_CATEGORY_ITEM()
        {

        }
        /// <summary>
        /// Copies the six category fields one to one. sort_no defaults to 0, so rows built without
        /// it all share the same sort value; pass the list index to keep the source order.
        /// </summary>
        public TB_CATEGORY_ITEM(VallaTro.Models.TeldaVo.Category category, int sort_no = 0)
        {
            this.Ctgr_id = category.Ctgr_id;
            this.Cat_nm = category.Cat_nm;
            this.Url = category.Url;
            this.Url_flag = category.Url_flag;
            this.St_dt = category.St_dt;
            this.Ed_dt = category.Ed_dt;
            this.sort_no = sort_no;
        }
    }
}
