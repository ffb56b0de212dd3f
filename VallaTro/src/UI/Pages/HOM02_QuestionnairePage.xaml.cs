/*
 * Shows a questionnaire web page after checking that its address responds. The constructor binds a
 * new view model and starts SetPage. SetPage adds the user and brand IDs to the URL and sends a
 * HEAD request. It then either loads the page into the web view or shows an alert that can close
 * the page. Page-view analysis events are sent afterwards in both cases.
 */
using VallaTro.AppLog;
using VallaTro.Resx;
using VallaTro.Service;
using VallaTro.UI.Views;
using System;
using System.Net;

namespace VallaTro.UI.Pages
{
    public partial class HOM02_QuestionnairePage
    {
        const string PV_markone = $"{nameof(PV_markone)}";
        const string PV_markone_show = "HOM02_ライフスタイルアンケート";

        /// <summary>
        /// ViewModel
        /// </summary>
        public HOM02_QuestionnaireViewModel ViewModel { get; set; }

        public HOM02_QuestionnairePage(string url)
        {
            InitializeComponent();
            ViewModel = HOM02_QuestionnaireViewModel.Instance();
            BindingContext = ViewModel;

            // SetPage is async void, so the constructor returns before the check finishes.
            SetPage(url);
        }

        private async void SetPage(string url)
        {
            ViewModel.IsIndicatorActive = true;

            #region try
            try
            {
                // Parameters are joined with &, so the incoming url must already contain a query
                // string.
                url += $"&param1={App.Instance.userItem.User_id}&param2={App.Instance.userItem.Brand_id}";

                HttpWebResponse response = null;
                var request = (HttpWebRequest)WebRequest.Create(url);
                // HEAD fetches only headers, which tests reachability before the page is loaded.
                request.Method = "HEAD";

                try
                {
                    response = (HttpWebResponse)await request.GetResponseAsync();
                    textWebview.Source = url;       //Webビューにセットするページ

                    textWebview.Navigated += (s, e) =>
                    {
                        ViewModel.IsIndicatorActive = false;        //loadingオフ
                    };
                }
                catch (WebException e)
                {
                    _ = e;

                    // Error statuses and network failures arrive as WebException; the page closes
                    // when the alert returns false.
                    if (!await AlertDialog.DisplayAlert(string.Empty, Translator.Instance["RCAPI_020"], null, Translator.Instance["btn_close"]))
                    {
                        xheader.CloseClick(xheader, EventArgs.Empty);
                    }
                }
                finally
                {
                    response?.Close();
                }

                // Brazeイベント分析用
                DebugLogSend.Log(PV_markone);
                DebugLogSend.Log(PV_markone_show, methodFirebase: MethodFirebase.logEvent, methodBraze:MethodBraze.empty);
            }
            catch (Exception ex)
            {
                Log.Debug($"{ex}");
            }
            #endregion
        }
    }
}
