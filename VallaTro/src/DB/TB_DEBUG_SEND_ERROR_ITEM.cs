/*
 * Describes one stored error-message row in the SQLite table for this type. Each row has the
 * sending device, a kind string and the message body, and is keyed by an auto-incremented number.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using SQLite;

namespace VallaTro.DB
{
    public class TB_DEBUG_SEND_ERROR_ITEM
    {
        /// <summary>
        /// 通番
        /// </summary>
        [PrimaryKey,AutoIncrement]
        public int no { get; set; }

        /// <summary>
        /// 端末ID
        /// </summary>
        public string deviceid { get; set; }

        /// <summary>  
        /// 区分
        /// update：アップデートによるエラー送信
        /// csr：本社コールセンターへのエラー送信
        /// </summary>
        public string kubun { get; set; }

        /// <summary>
        /// メッセージ本体
        /// </summary>
        public string body { get; set; }

        public TB_DEBUG_SEND_ERROR_ITEM() { }
        public TB_DEBUG_SEND_ERROR_ITEM(int no, string deviceid, string kubun, string body)
        {
            this.no = no;
            this.deviceid = deviceid;
            this.kubun = kubun;
            this.body = body;
        }
    }
}
