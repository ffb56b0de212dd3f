/*
 * Maps a url_code key to a URL string as one lookup row.
 */
using System;
using VallaTro.AppLog;

namespace VallaTro.DB
{
    public class TB_URL_INFO_ITEM
    {
        public string url_code { get; set; }
        public string url { get; set; }

        public TB_URL_INFO_ITEM()
        {
        }

        /// <summary>
        /// Only plain assignments run inside the try, so null arguments are stored as null rather
        /// than raising anything.
        /// </summary>
        public TB_URL_INFO_ITEM(string url_code, string url)
        {
            try
            {
                this.url_code = url_code;
                this.url = url;
            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
        }
    }
}
