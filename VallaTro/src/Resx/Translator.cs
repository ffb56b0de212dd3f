/*
 * Shared localized-string source for XAML bindings. The indexer looks up keys in the current
 * ResourceManager and culture and falls back to the key itself. SetLanguage switches between the
 * Japanese and Chinese resources, then notifies every indexer binding and sends LANGUAGE_CHANGED
 * so code outside bindings can refresh.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Microsoft.Maui.Controls;

namespace VallaTro.Resx
{
    /// <summary>
    /// 多言語文字列（XAML からは {Binding [key], Source={x:Static Translator.Instance}}）
    /// </summary>
    public class Translator : INotifyPropertyChanged
    {
        public static Translator Instance { get; } = new Translator();

        public event PropertyChangedEventHandler PropertyChanged;

        // 0:日本語 1:中国語
        int language = 0;
        CultureInfo culture = new CultureInfo("ja-JP");
        ResourceManager resourceManager = AppResources.ResourceManager;

        /// <summary>
        /// キーの文字列（リソースに無い場合はキーを返す）
        /// </summary>
        public string this[string key]
        {
            get
            {
                // A null key yields an empty string.
                if (key == null) return "";
                try
                {
                    return resourceManager?.GetString(key, culture) ?? key;
                }
                catch (MissingManifestResourceException)
                {
                    // Once resources fail to load, the manager is dropped. Every later lookup
                    // returns its key until SetLanguage assigns a manager again.
                    resourceManager = null;
                    return key;
                }
            }
        }

        /// <summary>
        /// 言語を切り替える
        /// </summary>
        /// <param name="language">0:日本語 1:中国語</param>
        /// <param name="forced">同じ言語でも再設定する</param>
        /// <param name="isSetting">設定に保存する</param>
        public void SetLanguage(int language, bool forced = false, bool isSetting = false)
        {
            // language starts at 0, so SetLanguage(0) does nothing at launch unless forced is
            // true.
            if (!forced && this.language == language) return;
            this.language = language;
            // Any value other than 1 selects Japanese: 2 gives ja-JP while language stores 2.
            culture = new CultureInfo(language == 1 ? "zh-CN" : "ja-JP");
            resourceManager = language == 1 ? AppResources_zh.ResourceManager : AppResources.ResourceManager;
            if (isSetting) Settings.SetLanguage(language);
            // "Item[]" tells bindings that every indexer value may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            MessagingCenter.Send(this, "LANGUAGE_CHANGED");
        }
    }
}
