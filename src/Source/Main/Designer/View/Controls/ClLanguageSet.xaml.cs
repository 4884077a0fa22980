/*
 * Edits one multilingual value in three text boxes, keyed zh-CN, zh-TW and en, in one of two modes
 * chosen by IsVisbleExpress: a list of Name entries or a list of Expression entries. Assigning
 * either list fills the boxes through LoadData. Save writes the boxes back into the list for the
 * current mode and can copy a default value into an outside text box. ValidaUI marks the box for
 * the current UI culture with matching errors. IsVisbleExpress should be set before the lists are
 * assigned, because LoadData picks its branch from that flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Designer.Validators;
using System.Globalization;
using VALRELIO.Workflow.Designer.Views;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClLanguageSet : UserControl
    {
        /// <summary>
        /// Optional outside text box that Save fills with the default value of the saved list. When
        /// it is null, Save only updates the list.
        /// </summary>
        public TextBox TextBoxObject;
        ProcessDictionary<string, Name> _srcNameLst;
        ProcessDictionary<string, Expression> _srcExpressionLst;

        /// <summary>
        /// 当前语言路径
        /// </summary>
        public string currentLangPath { get; set; }

        /// <summary>
        /// 错误集合
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }


        public ProcessDictionary<string, Name> SrcNameLst
        {
            get { return _srcNameLst; }
            set
            {
                _srcNameLst = value;
                // Assigning the list reloads the boxes at once. In expression mode LoadData reads
                // SrcExpressionLst instead, so this assignment then refreshes from the other list.
                LoadData();
            }
        }

        public ProcessDictionary<string, Expression> SrcExpressionLst
        {
            get { return _srcExpressionLst; }
            set
            {
                _srcExpressionLst = value;
                LoadData();
            }
        }
     
        private bool _isVisbleExpress;
        public bool IsVisbleExpress
        {
            get { return _isVisbleExpress; }
            set
            {
                _isVisbleExpress = value;
                // Only setting true changes the layout. It shows the three expression buttons and
                // moves each box to column 1, keeping the span of 2 the constructor set. Setting
                // false leaves the layout as it is.
                if (_isVisbleExpress) //加载表达式多语言
                {
                    btnCn.Visibility = Visibility.Visible;
                    btnTw.Visibility = Visibility.Visible;
                    btnEn.Visibility = Visibility.Visible;
                    txtzhCN.SetValue(Grid.ColumnProperty, 1);
                    txtzhTW.SetValue(Grid.ColumnProperty, 1);
                    txten.SetValue(Grid.ColumnProperty, 1);
                }
            }
        }

        public ClLanguageSet()
        {
            InitializeComponent();
            // The control starts in name mode, with the expression buttons hidden and each box
            // starting at column 0 and spanning two columns.
            btnCn.Visibility = Visibility.Collapsed;
            btnTw.Visibility = Visibility.Collapsed;
            btnEn.Visibility = Visibility.Collapsed;
            txtzhCN.SetValue(Grid.ColumnProperty, 0);
            txtzhCN.SetValue(Grid.ColumnSpanProperty, 2);
            txtzhTW.SetValue(Grid.ColumnProperty, 0);
            txtzhTW.SetValue(Grid.ColumnSpanProperty, 2);
            txten.SetValue(Grid.ColumnProperty, 0);
            txten.SetValue(Grid.ColumnSpanProperty, 2);
        }

        #region  加载数据
       
        private void LoadData()
        {
            // Only the keys zh-CN, zh-TW and en are read, and other keys are ignored. A language
            // missing from the list leaves its box with whatever text it already had.
            if (IsVisbleExpress)
            {
                foreach (KeyValuePair<string, Expression> item in SrcExpressionLst)
                {
                    if (item.Key == "zh-CN")
                    {
                        // In expression mode the entry itself is used directly, and only its Value
                        // is checked for null.
                        txtzhCN.Text = (item.Value.Value == null ? "" : item.Value.Value);
                    }
                    else if (item.Key == "zh-TW")
                    {
                        txtzhTW.Text = (item.Value.Value == null ? "" : item.Value.Value);
                    }
                    else if (item.Key == "en")
                    {
                        txten.Text = (item.Value.Value == null ? "" : item.Value.Value);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, Name> item in SrcNameLst)
                {
                    if (item.Key == "zh-CN")
                    {
                        // In name mode a null Name entry gives an empty box, and a non-null entry
                        // shows its Value as is.
                        txtzhCN.Text = (item.Value == null ? "" : item.Value.Value);
                    }
                    else if (item.Key == "zh-TW")
                    {
                        txtzhTW.Text = (item.Value == null ? "" : item.Value.Value);
                    }
                    else if (item.Key == "en")
                    {
                        txten.Text = (item.Value == null ? "" : item.Value.Value);
                    }
                }
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 语言设置,中文按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCn_Click(object sender, RoutedEventArgs e)
        {
            // Hands a new dialog the zh-CN box through ExpressionEditObject and shows it. The
            // zh-TW and en buttons below repeat this with their own boxes.
            DlgExpressionDialog frm = new DlgExpressionDialog();
            frm.ExpressionEditObject = this.txtzhCN;
            frm.Show();
        }

        /// <summary>
        /// 语言设置,台湾按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTw_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog frm = new DlgExpressionDialog();
            frm.ExpressionEditObject = this.txtzhTW;
            frm.Show();
        }

        /// <summary>
        /// 语言设置,英文按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEn_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog frm = new DlgExpressionDialog();
            frm.ExpressionEditObject = this.txten;
            frm.Show();
        }
        #endregion

        #region 校验
        /// <summary>
        /// 校验UI：红框
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
            {
                return;
            }
            // Each error's ValidationUri.Key is compared with the single entry from
            // GetDicValidaUI, and only an exact match marks that box with the error's message. For
            // example, with currentLangPath "P/Name" and UI culture en, an error keyed "P/Name"
            // marks txten, and any other key marks nothing.
            for (int i = 0; i < this.ErrorsResults.Results.Count; i++)
            {
                string strUri = this.ErrorsResults.Results[i].ValidationUri.Key;
                foreach (KeyValuePair<string, object> item in this.GetDicValidaUI())
                {
                    if (item.Key == strUri)
                    {
                        TextBox ctrl = (System.Windows.Controls.TextBox)item.Value;
                        ctrl.SetValidation(this.ErrorsResults.Results[i].Message);
                        ctrl.RaiseValidationError();
                    }
                }
            }
        }
        #endregion

        #region 保存数据
        /// <summary>
        /// 保存数据
        /// </summary>
        public void Save()
        {
            // The list for the current mode is rebuilt from scratch. It is cleared, then one entry
            // is added for each non-empty box, with the key and Lang set to the same code.
            // Emptying a box therefore removes that language. A null list makes Save return before
            // TextBoxObject is touched.
            if (IsVisbleExpress)//表达式保存
            {
                if (this.SrcExpressionLst == null) { return; }
                //先进行全部清空，然后再加入到集合中
                this.SrcExpressionLst.Clear();
                if (!string.IsNullOrEmpty(txtzhCN.Text))
                {
                    this.SrcExpressionLst.Add("zh-CN",
                        new Expression(null)
                        {
                            Lang = "zh-CN",
                            Value = txtzhCN.Text
                        });
                }
                if (!string.IsNullOrEmpty(txtzhTW.Text))
                {
                    this.SrcExpressionLst.Add("zh-TW",
                        new Expression(null)
                        {
                            Lang = "zh-TW",
                            Value = txtzhTW.Text
                        });
                }
                if (!string.IsNullOrEmpty(txten.Text))
                {
                    this.SrcExpressionLst.Add("en",
                        new Expression(null)
                        {
                            Lang = "en",
                            Value = txten.Text
                        });
                }
            }
            else//语言设置保存
            {
                if (this.SrcNameLst == null) { return; }
                //先进行全部清空，然后再加入到集合中
                this.SrcNameLst.Clear();
                if (!string.IsNullOrEmpty(txtzhCN.Text))
                {
                    SrcNameLst.Add("zh-CN",
                        new Name()
                        {
                            Lang = "zh-CN",
                            Value = txtzhCN.Text
                        });
                }
                if (!string.IsNullOrEmpty(txtzhTW.Text))
                {
                    SrcNameLst.Add("zh-TW",
                          new Name()
                          {
                              Lang = "zh-TW",
                              Value = txtzhTW.Text
                          });
                }
                if (!string.IsNullOrEmpty(txten.Text))
                {
                    this.SrcNameLst.Add("en",
                        new Name()
                        {
                            Lang = "en",
                            Value = txten.Text
                        });
                }
            }

            // After the rebuild, the outside box gets the default value that AppStatic derives
            // from the saved entries, using the helper that matches the mode.
            if (TextBoxObject != null)
            {
                if (IsVisbleExpress)
                {
                    TextBoxObject.Text = AppStatic.GetDefaultExpressValue(SrcExpressionLst);
                }
                else
                {
                    TextBoxObject.Text = AppStatic.DefaultLanguageValue(SrcNameLst, null);
                }
            }
        }     
   
        #endregion

        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // Returns at most one entry: currentLangPath keyed to the box for the current UI
            // culture name. Names must match exactly, so a culture such as en-US gives an empty
            // dictionary and ValidaUI marks nothing.
            string strUri = this.currentLangPath;
            if (CultureInfo.CurrentUICulture.Name == "zh-CN")
            {
                result.Add(strUri, this.txtzhCN);
            }
            else if (CultureInfo.CurrentUICulture.Name == "zh-TW")
            {
                result.Add(strUri, this.txtzhTW);
            }
            else if (CultureInfo.CurrentUICulture.Name == "en")
            {
                result.Add(strUri, this.txten);
            }
            return result;
        }
    }
}
