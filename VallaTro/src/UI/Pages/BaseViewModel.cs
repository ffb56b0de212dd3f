/*
 * Provides INotifyPropertyChanged plumbing and a shared busy-indicator flag for view models.
 * Derived classes call OnPropertyChanged from their setters. NewInstance delegates creation to
 * BaseModel, and subclasses hide it with their own new static factories.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VallaTro.UI.Pages
{
    /// <summary>
    /// ViewModelの基底クラス
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BaseViewModel()
        {
        }

        /// <summary>
        /// mvvm通用枠用ViewModelのインスタンス生成処理
        /// </summary>
        public static BaseViewModel NewInstance()
        {
            // Subclasses hide this method with their own static NewInstance; a call made through
            // the BaseViewModel type name still reaches this one.
            return BaseModel.NewViewModelInstance();
        }

        private bool _IsIndicatorActive;

        /// <summary>
        /// 処理中インジケーターの表示
        /// </summary>
        public bool IsIndicatorActive
        {
            get => _IsIndicatorActive;
            set
            {
                _IsIndicatorActive = value;
                // The event is raised on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(IsIndicatorActive));
            }
        }

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the name when it is omitted, and the null-conditional
            // skips raising when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
