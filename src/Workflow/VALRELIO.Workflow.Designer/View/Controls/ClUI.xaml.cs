/*
 * Shows and edits the URL of a UI setting and hands its text box to validation. Setting ReceiveUI
 * fills the text box from ReceiveUI.URL. The button opens a DlgUISet dialog seeded with a
 * Condition copy of that URL. When OK is clicked, the handler writes the chosen result back into
 * both ReceiveUI.URL and the text box. ValidaUI keys the text box by the object's path so that
 * errors can be matched to it.
 */
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Biz.Processes.Interface;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 用户界面选择控件
    /// </summary>
    public partial class ClUI : UserControl
    {
        /// <summary>
        /// Created anew on each button click and handed to the dialog by reference; the OK handler
        /// reads it back, so whatever the dialog leaves in it decides which branch runs.
        /// </summary>
        Condition conditon;

        private UI _receiveUI;
        public UI ReceiveUI
        {
            get { return _receiveUI; }
            // A non-null value fills the text box; null only clears the text and leaves URL
            // untouched.
            set
            {
                this._receiveUI = value;
                if (_receiveUI != null)
                {
                    InitData();
                }
                else
                {
                    txtUI.Text = "";
                }
            }
        }

        public ClUI()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Needs ReceiveUI.URL to be non-null.
        /// </summary>
        private void InitData()
        {
            //显示用户界面
            txtUI.Text = string.IsNullOrEmpty(ReceiveUI.URL.Name) ? "" : ReceiveUI.URL.Name;

        }

        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// 打开用户界面设置对话框
        /// </summary>
        private void btnUI_Click(object sender, RoutedEventArgs e)
        {
            // Seeded with the current name and value so the dialog opens showing the existing
            // setting.
            conditon = new Condition("true");
            conditon.Name = ReceiveUI.URL.Name;
            conditon.Value = ReceiveUI.URL.Value;

            DlgUISet digUI = new DlgUISet();
            digUI.Conditon = conditon;
            digUI.OkClicked += new DlgUISet.OkClickedDelegate(digUI_OkClicked);
            digUI.Show();
        }

        /// <summary>
        /// Checks three cases in order: a non-empty condition value wins; otherwise a selected
        /// entity builds the URL; otherwise the URL is cleared to null.
        /// </summary>
        void digUI_OkClicked(SimpleEntity uISimpleEntity, SimpleEntity uISimpleEntityParam)
        {
            if (!string.IsNullOrEmpty(conditon.Value))
            {
                this.ReceiveUI.URL.Name = conditon.Name;
                this.ReceiveUI.URL.Value = conditon.Value;
                this.txtUI.Text = conditon.Name;
            }
            else if (uISimpleEntity != null)
            {
                // The parameter entity is optional, and when it is null, empty strings are passed
                // for its name and alias; index 0 of the result is used as the display name and
                // index 1 as the value.
                string[] urlArr = DealWithUrl.GetFullUrl(uISimpleEntity.URL, uISimpleEntity.Alias, uISimpleEntityParam == null ? "" : uISimpleEntityParam.Name, uISimpleEntityParam == null ? "" : uISimpleEntityParam.Alias);
                this.ReceiveUI.URL.Name = urlArr[0];
                this.ReceiveUI.URL.Value = urlArr[1];
                this.txtUI.Text = urlArr[0];
            }
            else
            {
                this.ReceiveUI.URL.Name = null;
                this.ReceiveUI.URL.Value = null;
                this.txtUI.Text = "";
            }
        }


        /// <summary>
        /// 检验UI
        /// </summary>
        public void ValidaUI()
        {
            // With no result collection there is nowhere to record errors, so validation is
            // skipped.
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;

            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }
        private System.Collections.Generic.Dictionary<string, object> GetDicValidaUI()
        {
            // Returns null when ReceiveUI is null, and that null is passed straight to
            // ValidaEelement.
            System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            if (ReceiveUI == null)
                return null;

            string objKey = ReceiveUI.ObjectPath;
            dic.Add(objKey, this.txtUI);

            return dic;
        }
    }
}
