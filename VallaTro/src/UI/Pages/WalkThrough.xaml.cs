/*
 * Backs the walkthrough screen with a bindable view model. The constructor builds a fixed list of
 * five WalkThroughModel slides and copies it into WalkThrows for the view. Header visibility and
 * five integer size values raise change notifications when set. The Commit and Close commands
 * forward to a private WalkThroughModel, passing this view model in.
 */
using System;
using System.Collections.Generic;
using VallaTro.AppLog;
using VallaTro.Models;
using System.Collections.ObjectModel;
using VallaTro.Resx;
using VallaTro.UI.Views;
using View = Microsoft.Maui.Controls.View;
namespace VallaTro.UI.Pages
{
    public class WalkThroughViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor replaces the initializer's collection. The setter raises no
        /// notification, so assigning another collection after binding is not seen by the view,
        /// while Add or Remove on the current one is.
        /// </summary>
        public ObservableCollection<WalkThroughModel> WalkThrows { get; set; } = new ObservableCollection<WalkThroughModel>();

        readonly IList<WalkThroughModel> source;
        /// <summary>
        /// パネルヘッダー表示制御
        /// </summary>
        public bool _IsHeaderVisiable { get; set; } = false;
        /// <summary>
        /// Bind to this property: writing _IsHeaderVisiable directly changes the value without
        /// OnPropertyChanged, so the view does not refresh.
        /// </summary>
        public bool IsHeaderVisiable
        {
            get => _IsHeaderVisiable;
            set
            {
                _IsHeaderVisiable = value;
                OnPropertyChanged(nameof(IsHeaderVisiable));
            }
        }

        /// <summary>
        /// The five AutoSize values follow the same pattern, with defaults 80, 30, 50, 0 and 60;
        /// only the non-underscore setters notify the view.
        /// </summary>
        public int _AutoSizeFirst { get; set; } = 80;
        public int AutoSizeFirst
        {
            get => _AutoSizeFirst;
            set
            {
                _AutoSizeFirst = value;
                OnPropertyChanged(nameof(AutoSizeFirst));
            }
        }
        public int _AutoSizeSecond { get; set; } = 30;
        public int AutoSizeSecond
        {
            get => _AutoSizeSecond;
            set
            {
                _AutoSizeSecond = value;
                OnPropertyChanged(nameof(AutoSizeSecond));
            }
        }
        public int _AutoSizeThree { get; set; } = 50;
        public int AutoSizeThree
        {
            get => _AutoSizeThree;
            set
            {
                _AutoSizeThree = value;
                OnPropertyChanged(nameof(AutoSizeThree));
            }
        }
        public int _AutoSizeFour { get; set; } = 0;
        public int AutoSizeFour
        {
            get => _AutoSizeFour;
            set
            {
                _AutoSizeFour = value;
                OnPropertyChanged(nameof(AutoSizeFour));
            }
        }
        public int _AutoSizeFive { get; set; } = 60;
        public int AutoSizeFive
        {
            get => _AutoSizeFive;
            set
            {
                _AutoSizeFive = value;
                OnPropertyChanged(nameof(AutoSizeFive));
            }
        }

        /// <summary>
        /// One model instance serves both commands for the lifetime of this view model, so any
        /// state it keeps is shared between them.
        /// </summary>
        WalkThroughModel model = new WalkThroughModel();

        /// <summary>
        ///     コミットボタンテキスト
        /// </summary>
        public string ButtonTextCommit { get; } = AppResources.txt_login_btn;
        /// <summary>
        ///     次へボタンテキスト
        /// </summary>
        public string ButtonTextNext { get; } = AppResources.text_navigation_next;
        /// <summary>
        ///     開始ボタンテキスト
        /// </summary>
        public string ButtonTextStart { get; } = AppResources.text_navigation_start;
        /// <summary>
        ///     完了ボタンテキスト
        /// </summary>
        public string ButtonTextFinish { get; } = AppResources.text_navigation_finish;

        public WalkThroughViewModel()
        {
            // Replace turns the literal XML line-break entity sequence into a real CR LF so each
            // caption shows on two lines. The fifth entry reuses image4 with empty text and a null
            // ImageUrl.
            source = new List<WalkThroughModel>() {
                new WalkThroughModel() { Id = 0, Name = "image1",  customLabel = new CustomLabel { Text = "プッシュ通知をオンにすれば最新情報と&#xD;&#xA;あなたにぴったりなクーポンをお届け！".Replace("&#xD;&#xA;", "\r\n") }},
                new WalkThroughModel() { Id = 1, Name = "image2",  customLabel = new CustomLabel { Text = "位置情報を許可すれば&#xD;&#xA;近くのクーポンが見つかる！".Replace("&#xD;&#xA;", "\r\n") }},
                new WalkThroughModel() { Id = 2, Name = "image3",  customLabel = new CustomLabel { Text = "よく使うクーポンはお気に入り登録をして&#xD;&#xA;すぐに使えるようにしよう！".Replace("&#xD;&#xA;", "\r\n") }},
                new WalkThroughModel() { Id = 3, Name = "image4",  customLabel = new CustomLabel { Text = "さっそくログインして、&#xD;&#xA;オトクなクーポンを探しに行こう！".Replace("&#xD;&#xA;", "\r\n") } },
                new WalkThroughModel() { Id = 4, Name = "image4", customLabel = new CustomLabel { Text = ""}, ImageUrl = null }
            };
            WalkThrows = new ObservableCollection<WalkThroughModel>(source);
        }

        /// <summary>
        /// Each read creates a new Command. Execution ignores the parameter and passes this view
        /// model to the model's CommitCommand.
        /// </summary>
        public Command CommitCommand
        {
            get
            {
                return new Command(
                    execute: (obj) =>
                    {
                        model.CommitCommand(this);
                    });
            }
        }
        /// <summary>
        /// Built like CommitCommand, but forwards to the model's CloseCommand.
        /// </summary>
        public Command CloseCommand
        {
            get
            {
                return new Command(
                    execute: (obj) =>
                    {
                        model.CloseCommand(this);
                    });
            }
        }


        /// <summary>
        /// Hides the base NewInstance, so WalkThroughViewModel.NewInstance() delegates to
        /// WalkThroughModel.NewViewModelInstance.
        /// </summary>
        public static new WalkThroughViewModel NewInstance()
        {
            return WalkThroughModel.NewViewModelInstance();
        }
    }
}
