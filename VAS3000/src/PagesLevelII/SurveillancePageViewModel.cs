/*
 * A view model that steps through a fixed list of three surveillance item names and lets the user
 * rename the current one. The selected index decides which name is shown, and the next and
 * previous commands check it against the list bounds. A rename asks for confirmation, then writes
 * the new name into the collection at the remembered index. The backup index carries the position
 * across the brief -1 selection used during that write.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using UILib;
using WPFLocalization;

namespace VAS3000.PagesLevelII
{
    public class SurveillancePageViewModel : NotificationObject
    {
        /// <summary>
        /// 建構式
        /// </summary>
        public SurveillancePageViewModel()
        {
            // With three items, Next is blocked at index 2 and Previous is blocked at index 0.
            NextSurveillanceItemCommand = new RelayCommand(NextSurveillanceItemExecute, CanMoveToNext);
            PreviousSurveillanceItemCommand = new RelayCommand(PreviousSurveillanceItemExecute, CanMoveToPreviouse);
            SaveSurveillanceItemNameCommand = new RelayCommand<string>(SaveSurveillanceItemNameExecute);
            RefreshCommand = new RelayCommand(RefreshExecute);

            SurveillanceItems = new ObservableCollection<string>()
            {
                "SurveillanceItem1","SurveillanceItem2","SurveillanceItem3",
            };
        }

        /// <summary>
        /// 下一個設備
        /// </summary>
        public RelayCommand NextSurveillanceItemCommand { get; private set; }
        /// <summary>
        /// 前一個設備
        /// </summary>
        public RelayCommand PreviousSurveillanceItemCommand { get; private set; }
        /// <summary>
        /// 重新整理命令
        /// </summary>
        public RelayCommand RefreshCommand { get; private set; }
        /// <summary>
        /// 儲存監測設備名稱之命令
        /// </summary>
        public RelayCommand<string> SaveSurveillanceItemNameCommand { get; private set; }
        /// <summary>
        /// 監測設備索引
        /// </summary>
        private int _BackUpSurveillanceItemIndex = 0;
        private int _SurveillanceItemIndex = 0;
        public int SurveillanceItemIndex
        {
            get { return _SurveillanceItemIndex; }
            set
            {
                // The backup keeps the last real index, so the position is still known after a
                // rename sets -1.
                if (value != -1) _BackUpSurveillanceItemIndex = value;

                _SurveillanceItemIndex = value;
                OnPropertyChanged(() => SurveillanceItemIndex);
                // The name is read at the index; -1 has none.
                if (value != -1) OnPropertyChanged(() => SurveillanceItemName);
            }
        }

        private string _SurveillanceItemName;
        /// <summary>
        /// 監測設備名稱
        /// </summary>
        public string SurveillanceItemName
        {
            // The name is read from the collection at the current index, so that index must be in
            // range when this is read.
            get { return SurveillanceItems[_SurveillanceItemIndex]; }
            set
            {
                _SurveillanceItemName = value;
                OnPropertyChanged(() => SurveillanceItemName);
            }

        }
        /// <summary>
        /// 設備集合
        /// </summary>
        public ObservableCollection<string> SurveillanceItems { get; private set; }

        /// <summary>
        /// 判斷下一個設備按鈕可否點擊
        /// </summary>
        private bool CanMoveToNext()
        {
            return _SurveillanceItemIndex != SurveillanceItems.Count - 1;
        }
        /// <summary>
        /// 判斷前一個設備按鈕可否點擊
        /// </summary>
        private bool CanMoveToPreviouse()
        {
            return _SurveillanceItemIndex != 0;
        }

        /// <summary>
        /// 下一個設備功能
        /// </summary>
        private void NextSurveillanceItemExecute()
        {
            // Going through the property raises the change notifications, and the command's
            // can-execute check keeps the index within bounds.
            SurveillanceItemIndex++;
        }
        /// <summary>
        /// 前一個設備功能
        /// </summary>
        private void PreviousSurveillanceItemExecute()
        {
            SurveillanceItemIndex--;
        }
        /// <summary>
        /// 重新整理功能
        /// </summary>
        private void RefreshExecute()
        {
        }
        /// <summary>
        /// 儲存監測設備名稱功能
        /// </summary>
        private void SaveSurveillanceItemNameExecute(string newName)
        {
            // An unchanged name returns without prompting the user.
            if (newName == SurveillanceItems[_SurveillanceItemIndex]) return;

            // The prompt text and caption come from localized resources, and only OK leads on to
            // the write.
            if (System.Windows.MessageBox.Show(
            LocalizationManager.ResourceManager.GetString("SaveName"),
            LocalizationManager.ResourceManager.GetString("ConfirmMSG"),
            MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Invoke runs the three steps on the UI thread and waits for them to finish.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // For example, at index 1 the selection moves to -1 while the backup stays 1.
                    // Item 1 is then replaced, and setting the index back to 1 raises the name
                    // change so the new name is read.
                    SurveillanceItemIndex = -1;
                    SurveillanceItems[_BackUpSurveillanceItemIndex] = newName;
                    SurveillanceItemIndex = _BackUpSurveillanceItemIndex;
                }));
            }
        }
    }
}
