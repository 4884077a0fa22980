/*
 * Dialog that edits a Tips object. On Loaded it turns the comma-separated Mode into four check
 * boxes and hands the receivers and items to child grid controls. Selecting an item saves the
 * hotkey grid and then loads that item's hotkeys. OK rebuilds Mode and saves each child control
 * before closing; Cancel and Escape close without saving. SrcTips must be assigned before the
 * dialog loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.WorkFlow.Component;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 消息参数页
    /// </summary>
    public partial class DlgTips : MyDlgChildWindow
    {
        //消息模式
        List<ComboBoxData> listTipsMode = new List<ComboBoxData>()
                {
                    new ComboBoxData(){Name="邮件",Value="mail"}
                    ,new ComboBoxData(){Name="短信",Value="message"}
                    ,new ComboBoxData(){Name="即时通",Value="icu"}
                };

        public Tips SrcTips { get; set; }
        /// <summary>
        /// 是否不显示“待办列表”
        /// </summary>
        public bool IsNoDisplayCkTask { get; set; }

        public DlgTips()
        {
            InitializeComponent();
            // Right-button presses are marked handled, so they are not passed on further.
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            ControlGridTipsItem.AttributeGrid.SelectionChanged += new SelectionChangedEventHandler(AttributeGrid_SelectionChanged);
            this.Loaded += new RoutedEventHandler(DlgTips_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void AttributeGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TipsItem tipsItem = ControlGridTipsItem.AttributeGrid.SelectedItem  as TipsItem;
            // Adding a hotkey is enabled only while a tips item is selected.
            controlGridTipsItemHotKey.btnAddHotKey.IsEnabled = ControlGridTipsItem.AttributeGrid.SelectedItems.Count > 0;

            // Saves the hotkey grid before SrcHotkeys is switched, so edits made for the
            // previously selected item are not lost.
            controlGridTipsItemHotKey.Save();  
            if (tipsItem != null)
            {
                
                controlGridTipsItemHotKey.SrcHotkeys = tipsItem.Hotkeys ;
            }
            else
            {
                controlGridTipsItemHotKey.SrcHotkeys = null;
            }
          
          
        }

        void DlgTips_Loaded(object sender, RoutedEventArgs e)
        {
        
            if (SrcTips == null) return;

            if (this.IsNoDisplayCkTask == true)
            {
                this.ckTask.Visibility = Visibility.Collapsed;
            }

            // A null Mode becomes "", whose split yields a single empty entry that matches
            // nothing. "mail,task" checks the mail and task boxes; unknown values are ignored.
            string[] listTipsModeSel = (SrcTips.Mode == null ? "" : SrcTips.Mode).Split(',');
            foreach (var item in listTipsModeSel)
            {
                switch (item)
                {
                    case "mail":
                        this.ckMail.IsChecked = true;
                        break;
                    case "message":
                        this.ckMessage.IsChecked = true;
                        break;
                    case "icu":
                        this.ckIcu.IsChecked = true;
                        break;
                    case "task":
                        this.ckTask.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
            ControlGridTipsReceiver.SrcReceiverNamedValueList = SrcTips.Receivers;
            ControlGridTipsItem.SrcTipsItem = SrcTips.Items;
        }

        private void Save()
        {
            if (SrcTips == null) return;
            // Rebuilds Mode in the fixed order mail, message, icu, task. Mail and icu give
            // "mail,icu," and trimming makes it "mail,icu"; with no box checked, Mode becomes "".
            string tipsMode = "";
            if (ckMail.IsChecked.Value)
            {
                tipsMode += "mail,";
            }
            if (ckMessage.IsChecked.Value)
            {
                tipsMode += "message,";
            }
            if (ckIcu.IsChecked.Value)
            {
                tipsMode += "icu,";
            }
            if (ckTask.IsChecked.Value)
            {
                tipsMode += "task,";
            }
            tipsMode = tipsMode.TrimEnd(',');
            SrcTips.Mode = tipsMode;

            //目标接受人员
            ControlGridTipsReceiver.Save();
            ControlGridTipsItem.Save();
            //热键对象
            controlGridTipsItemHotKey.Save();
        }



        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Save runs before DialogResult is set, because setting DialogResult closes the
            // window.
            Save();
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved, and receiver edits stay in ClTipsReceiver's working copy, so the
            // receiver list is unchanged.
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }
    }
}
