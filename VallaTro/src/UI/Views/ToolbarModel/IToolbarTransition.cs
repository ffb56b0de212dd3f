namespace VallaTro.UI.Views.ToolbarModel
{
    /// <summary>
    /// ツールバーからの画面遷移
    /// </summary>
    public interface IToolbarTransition
    {
        /// <summary>
        /// お知らせ一覧へ
        /// </summary>
        Task NoticeTransition();
    }
}
