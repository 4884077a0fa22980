/*
 * Edits how a notice is sent for an Expression: as none, as any mix of mail, sm and imp, or as a
 * free expression typed in or built in a dialog. Assigning SrcTips resets every checkbox and
 * parses its Value back into them; Save builds a string from the checkboxes with GetTips and
 * writes it to Value and Name. The click handlers keep three exclusive states: none alone, any set
 * of the three channels, or the expression alone. The stored form is either a single-quoted comma
 * list such as 'mail,sm' or the raw expression text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.JsonDataType.Json4Server.Bind;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClTipsMode : UserControl
    {
        private Expression _srcTips;

        public Expression SrcTips
        {
            get { return _srcTips; }
            set
            {
                _srcTips = value;

                ckNoSend.IsChecked = false;
                ckMail.IsChecked = false;
                ckMessage.IsChecked = false;
                ckIcu.IsChecked = false;
                ckExpress.IsChecked = false;

                // Called with nulls to disable the expression box and button, since ckExpress was
                // just cleared.
                ckExpress_Click(null, null);

                if (value != null)
                {
                    InitData();
                }
            }
        }
        
        public ClTipsMode()
        {
            InitializeComponent();
        }

        #region 初始化数据

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            if (String.IsNullOrEmpty(SrcTips.Value))
                return;

            bool isDefault = true;

            // Only quoted values longer than two characters are split; "''" and shorter values
            // skip this block.
            if (SrcTips.Value.Length > 2)
            {
                string firstLetter = SrcTips.Value.Substring(0, 1);
                string lastLetter = SrcTips.Value.Substring(SrcTips.Value.Length - 1);

                if (firstLetter == "'" && lastLetter == "'")
                {
                    // Example: 'mail,imp' yields the tokens mail and imp, which check ckMail and
                    // ckIcu; unknown tokens are ignored and leave isDefault true.
                    string[] yesSrc = SrcTips.Value.Substring(1, SrcTips.Value.Length - 2).Split(',');

                    foreach (string tempSrc in yesSrc)
                    {
                        switch (tempSrc)
                        {
                            case "none": ckNoSend.IsChecked = true; isDefault = false; break;
                            case "mail": ckMail.IsChecked = true; isDefault = false; break;
                            case "sm": ckMessage.IsChecked = true; isDefault = false; break;
                            case "imp": ckIcu.IsChecked = true; isDefault = false; break;
                        }
                    }

                    // none wins over any channel listed with it, so 'none,mail' loads as none
                    // alone.
                    if (ckNoSend.IsChecked.Value)
                    {
                        ckMail.IsChecked = false;
                        ckMessage.IsChecked = false;
                        ckIcu.IsChecked = false;
                    }
                }
            }
            // A value with no recognised token is treated as an expression: abc, or the quoted
            // 'x', goes whole into txtExpress, while "''" leaves every box empty.
            if (isDefault && SrcTips.Value != "''")
            {
                ckExpress.IsChecked = true;
      
                txtExpress.Text = SrcTips.Value;

                ckExpress_Click(null, null);
            }
        }

        #endregion

        #region 保存处理

        public void Save()
        {
            if (SrcTips != null)
            {
                SrcTips.Value = GetTips();
                SrcTips.Name = SrcTips.Value;
            }
        }

        /// <summary>
        /// Priority is none, then expression, then the channel list; with nothing checked the
        /// result is "''", which InitData reads back as no selection.
        /// </summary>
        public string GetTips()
        {
            string result;

            if (ckNoSend.IsChecked.Value)
            {
                return "'none'";
            }

            if (ckExpress.IsChecked.Value)
            {
                return txtExpress.Text;
            }

            result = "";

            if (ckMail.IsChecked.Value)
            {
                result += "mail,";
            }

            if (ckMessage.IsChecked.Value)
            {
                result += "sm,";
            }
        
            if (ckIcu.IsChecked.Value)
            {
                result += "imp,";
            }
            
            // Example: with mail and imp checked, the string goes from mail,imp, to mail,imp and
            // then to 'mail,imp'.
            result = result.TrimEnd(',');
            result = "'" + result + "'";
            return result;
        }

        #endregion

        /// <summary>
        /// Enables the expression box and button only while ckExpress is checked, and clears the
        /// other four boxes at that point; other handlers call it with nulls to resync after
        /// clearing ckExpress.
        /// </summary>
        private void ckExpress_Click(object sender, RoutedEventArgs e)
        {
            if (ckExpress.IsChecked.Value)
            {
                btnExpress.IsEnabled = true;
                txtExpress.IsEnabled = true;

                ckNoSend.IsChecked = false;
                ckMail.IsChecked = false;
                ckMessage.IsChecked = false;
                ckIcu.IsChecked = false;
            }
            else
            {
                btnExpress.IsEnabled = false;
                txtExpress.IsEnabled = false;
            }
        }

        private void btnExpress_Click(object sender, RoutedEventArgs e)
        {
         DlgExpressionDialog expressionDialog = new DlgExpressionDialog();
                // The dialog receives txtExpress itself as the object to edit and is shown without
                // waiting for it to close.
                expressionDialog.ExpressionEditObject = txtExpress;
                expressionDialog.Show();
        }

        /// <summary>
        /// Checking none clears the channels and the expression; unchecking it changes nothing
        /// else.
        /// </summary>
        private void ckNoSend_Click(object sender, RoutedEventArgs e)
        {
            if (ckNoSend.IsChecked.Value)
            {
                ckMail.IsChecked = false;
                ckMessage.IsChecked = false;
                ckIcu.IsChecked = false;
                ckExpress.IsChecked = false;

                ckExpress_Click(null, null);
            }
        }

        /// <summary>
        /// When checked, each channel box clears none and the expression but leaves the other
        /// channels alone, so several channels can be combined.
        /// </summary>
        private void ckMail_Click(object sender, RoutedEventArgs e)
        {
            if (ckMail.IsChecked.Value)
            {
                ckNoSend.IsChecked = false;
                ckExpress.IsChecked = false;

                ckExpress_Click(null, null);
            }
        }

        private void ckMessage_Click(object sender, RoutedEventArgs e)
        {
             if (ckMessage.IsChecked.Value)
             {
                ckNoSend.IsChecked = false;
                ckExpress.IsChecked = false;

                ckExpress_Click(null, null);
            }
        }

        private void ckIcu_Click(object sender, RoutedEventArgs e)
        {
            if (ckIcu.IsChecked.Value)
            {
                ckNoSend.IsChecked = false;
                ckExpress.IsChecked = false;

                ckExpress_Click(null, null);
            }
        }
    }

}
