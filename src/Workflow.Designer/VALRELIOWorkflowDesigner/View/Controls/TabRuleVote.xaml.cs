/*
 * Edits a list of vote rules. A combo box lists the rules, and the form below it shows the
 * selected rule's topic, count, condition, vote items, description and view-data flag. Selecting
 * another rule first writes the form back into the previous rule, then loads the new rule and
 * marks its validation errors. Adding or deleting a rule updates both the rule list and the combo
 * box; deleting also removes and renumbers the stored validation results. The currentSelRule,
 * comitem and isSaveCurrent fields carry state between the load, selection and save handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Biz.Processes.TableDefinition;
using VALRELIO.Workflow.Client.Common.Collections;
using VALRELIO.Workflow.Client.Common.Controls.Table;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 会签控件
    /// </summary>
    public partial class TabRuleVote : MyTabBasePage
    {
        /// <summary>
        /// The rule bound to the form. SaveCurrent and the text-change handlers write into it, and
        /// it is null when nothing is selected.
        /// </summary>
        private VoteRule currentSelRule = null;
        /// <summary>
        /// 规则列表
        /// </summary>
        public ProcessList<VALRELIO.Workflow.Process.Rules.Rule> ReceiveRuleLst { get; set; }

        public ProcessValidationResults ErrorsResults { get; set; }

        public TabRuleVote()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlRule_Loaded);
        }

        /// <summary>
        /// 验证
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // Passes the stored errors together with a map from the selected rule's field paths to
            // the controls that display them.
            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
        }

        /// <summary>
        /// 验证UI
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            string dgLstRulesErrorPath = ReceiveRuleLst.ObjectPath;
            // Looks for an error filed against the rule list itself, rather than against one rule,
            // and shows its message on the combo box.
            var dgLstRulesError = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
            if (dgLstRulesError != null)
            {
                ValidationTool.ValidadRuleCombox(this.comRules, dgLstRulesError.Message);
            }
        }
        /// <summary>
        /// 页面的UI事件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ControlRule_Loaded(object sender, RoutedEventArgs e)
        {
            // When the page is loaded again with a selection kept in comitem, that item is
            // reassigned to the combo box instead of rebuilding the list.
            if (comitem != null)
            {
                comRules.SelectedItem = comitem;
            }
            else
            {
                // Clearing the flag stops the first selection change raised by LoadData from
                // writing the blank form into a rule; the selection handler sets the flag back to
                // true.
                isSaveCurrent = false;
                InitDispaly(false, false);
                if (ReceiveRuleLst == null)
                {
                    return;
                }
                LoadData();
                ValidaUI();
            }
        }

        /// <summary>
        /// isEnable toggles every editing control. isClear also drops the current rule and blanks
        /// every field, so the caller must set currentSelRule again afterwards.
        /// </summary>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            btnTopics.IsEnabled = isEnable;
            txtTopics.IsEnabled = isEnable;
            txtCount.IsEnabled = isEnable;
            txtCondition.IsEnabled = isEnable;
            controlGridVoteItem.IsEnabled = isEnable;
            btnDescription.IsEnabled = isEnable;
            txtDescription.IsEnabled = isEnable;
            ckViewData.IsEnabled = isEnable;
            btnCondition.IsEnabled = isEnable;
            if (isClear)
            {
                currentSelRule = null;
                txtCondition.Text = "";
                txtTopics.Text = "";
                txtCount.Text = "";
                controlGridVoteItem.SrcData = null;
                txtDescription.Text = "";
                ckViewData.IsChecked = false;
            }

        }

        /// <summary>
        ///初始化界面 
        /// </summary>
        private void LoadData()
        {
            comRules.Items.Clear();
            // An empty list gets one new rule straight away, and btnAdd_Click selects it.
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);
                return;
            }
            foreach (var item in ReceiveRuleLst)
            {
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = item.Name;
                newItem.DataContext = item;
                // Each item is marked with any errors found under its rule's path before it is
                // added.
                ValidationTool.ValidadRuleComboxItem(newItem, ErrorsResults, item.ObjectPath);
                comRules.Items.Add(newItem);
            }
            // Selecting the first rule raises the selection handler, which fills the form.
            comRules.SelectedIndex = 0;
        }

        private void InitRule()
        {
            if (currentSelRule != null)
            {
                txtCondition.Text = string.IsNullOrEmpty(currentSelRule.Condition.Name) ? "" : currentSelRule.Condition.Name;
                // The topic and description are read with an empty-string argument; SaveCurrent
                // and the text-change handlers write them back with that same argument.
                txtTopics.Text = string.IsNullOrEmpty(currentSelRule.Vote.Topics.GetValue(""))? "" : currentSelRule.Vote.Topics.GetValue("");
                txtCount.Text = currentSelRule.Vote.Count.ToString();
                controlGridVoteItem.SrcData = currentSelRule.Vote.Items;
                txtDescription.Text = string.IsNullOrEmpty(currentSelRule.Vote.Description.GetValue("")) ? "" : currentSelRule.Vote.Description.GetValue("");
                if (currentSelRule.Vote.ViewData)
                {
                    ckViewData.IsChecked = true;
                }
                else
                {
                    ckViewData.IsChecked = false;
                }

            }
        }

        private string strCount = "";
        /// <summary>
        /// 保存当前项
        /// </summary>
        private bool SaveCurrent()
        {
            bool saveResult = true;
            if (currentSelRule != null)
            {
                currentSelRule.Vote.Topics.SetValue(txtTopics.Text, "");
                // An empty count is saved as 0. int.Parse would throw on text that is not an
                // integer; txtCount_TextChanged runs an integer input check on this box.
                currentSelRule.Vote.Count= string.IsNullOrEmpty(txtCount.Text) ? 0:int.Parse( txtCount.Text);
                currentSelRule.Vote.Description.SetValue(txtDescription.Text,"");
                if (ckViewData.IsChecked.Value)
                {
                    currentSelRule.Vote.ViewData = true;
                }
                else
                {
                    currentSelRule.Vote.ViewData = false;
                }
                // The vote-item grid was bound to this rule's Items in InitRule, and saving the
                // grid is part of saving the rule.
                controlGridVoteItem.Save();

            }
            return saveResult;
        }
        /// <summary>
        /// 保存当前对象
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            bool result = true;
            // The result is fixed at true, and the value returned by SaveCurrent is not used.
            SaveCurrent();
            return result;
        }


        /// <summary>
        /// 主题编辑，多语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dlg = new DlgLanguageSetDialog();
            dlg.SrcExpressionLst = currentSelRule.Vote.Topics.Values;
            dlg.IsVisbleExpress = true;
            dlg.TextBoxObject = txtTopics;
            dlg.Show();
        }
        /// <summary>
        ///  条件编辑计算器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        void dialg_DoBackCondition(Condition condition)
        {
            // Only the text box shows the returned condition's name; the condition object itself
            // went to the dialog as SrcCondition.
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// 打开多语言界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDescription_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dlg = new DlgLanguageSetDialog();
            dlg.SrcExpressionLst = currentSelRule.Vote.Description.Values;
            dlg.IsVisbleExpress = true;
            dlg.TextBoxObject = txtDescription;
            dlg.Show();
        }

        private void txtCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hands the box and strCount, which nothing in this class changes from the empty
            // string, to the shared integer-input check.
            Sylib.CheckTextBoxInputInt(sender, strCount);
        }

        /// <summary>
        /// 同步多语言值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            // Topic edits are written into the selected rule on every text change, not only when
            // saving.
            currentSelRule.Vote.Topics.SetValue(txtTopics.Text,"");
        }


        /// <summary>
        /// 同步多语言值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            currentSelRule.Vote.Description.SetValue(txtDescription.Text, "");
        }

        #region 数据验证

        private Dictionary<string, object> GetDicValidaUI()
        {
            if (currentSelRule == null)
            {
                return null;
            }
            Dictionary<string, object> dicRuleSel = new Dictionary<string, object>();
            // Keys are object paths joined with the path separator, for example the vote path, the
            // separator and then Name for the topic box, so they can be matched against validation
            // keys.
            string strPath = currentSelRule.Vote.ObjectPath + ProcessPath.ProcessPathSeparator + "Name";
            dicRuleSel.Add(strPath, txtTopics);
            strPath = currentSelRule.Vote.ObjectPath + ProcessPath.ProcessPathSeparator + "Count";
            dicRuleSel.Add(strPath, txtCount);
            strPath = currentSelRule.Vote.Items.ObjectPath;
            dicRuleSel.Add(strPath, controlGridVoteItem.dgVoteItem);
            strPath = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dicRuleSel.Add(strPath, txtCondition);
            return dicRuleSel;

        }
        #endregion

        #region 列表行操作动作
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            VoteRule newRule = new VoteRule();
            // Name and ID share one number: with rules numbered 1 and 3 the new number is 4,
            // giving the fixed name prefix plus 4 and the ID voteRule4.
            string strnewCode = GetCodeNewID();
            newRule.Name = "会签规则"+strnewCode;
            newRule.ID = "voteRule"+strnewCode;
            ReceiveRuleLst.Add(newRule);
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = newRule.Name;
            newItem.DataContext = newRule;
            comRules.Items.Add(newItem);
            comRules.SelectedItem = newItem;
        }
        /// <summary>
        /// Takes the number Sylib.GetNumberInt extracts from each rule name and returns one more
        /// than the largest, or 1 when the list is empty; gaps left by deleted rules are not
        /// reused.
        /// </summary>
        private string GetCodeNewID()
        {
            int[] iArry = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                int len = ReceiveRuleLst[i].Name.Length;
                iArry[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }
            string strCode = "";
            if (iArry.Count() <= 0)
            {
                strCode = "1";
            }
            else
            {
                strCode = (iArry.Max() + 1).ToString();
            }
            return strCode;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem cmbDelItem = null;
            // Before removing anything, this picks the item to select afterwards: the next item if
            // it exists, otherwise the previous one. For example, with three rules and index 2
            // selected, index 3 is out of range, so index 1 is chosen.
            int DelBeforeIndex = comRules.SelectedIndex - 1;
            int DelselectIndex = comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > DelselectIndex)
            {
                cmbDelItem = comRules.Items[DelselectIndex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= DelBeforeIndex && DelBeforeIndex != -1)
            {
                cmbDelItem = comRules.Items[DelBeforeIndex] as ComboBoxItem;
            }

            ComboBoxItem objComboBoxItem = comRules.SelectedItem as ComboBoxItem;
            if (objComboBoxItem != null)
            {
                VoteRule delRule = objComboBoxItem.DataContext as VoteRule;
                // This runs before Remove, so the renumbering loop in DellErrorInfo sees a list
                // count that still includes the deleted rule.
                DellErrorInfo(delRule, comRules.SelectedIndex);
                ReceiveRuleLst.Remove(delRule);
                comRules.Items.Remove(objComboBoxItem);
            }
            if (cmbDelItem != null)//选中增加行或者前一行
            {
                comRules.SelectedItem = cmbDelItem;
            }
        }
        /// <summary>
        /// 删除的同时删除错误信息
        /// </summary>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
            {
                return;
            }

            // Drops every result whose key contains the deleted rule's path, which also covers
            // errors on its vote, items and condition.
            var ValRule = ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (ValRule != null)
            {
                foreach (var item in ValRule)
                {
                    ErrorsResults.Results.Remove(item);
                }
            }
            //同步错误信息下断言的位置
            var RuleIndex = DelRuleIndex + 1;
            string rootPath = ReceiveRuleLst.ObjectPath;
            // Shifts the keys of later rules down one index to match the list after removal. For
            // example, deleting index 1 from four rules rewrites keys containing [2] to [1], then
            // [3] to [2], then [4] to [3]. The ascending order means each pass only touches keys
            // that have not been rewritten yet.
            for (int i = RuleIndex; i <= ReceiveRuleLst.Count; i++)
            {
                int UpIndex = i - 1;
                string DownValue = rootPath + "[" + i.ToString() + "]";
                string UpValue = rootPath + "[" + UpIndex.ToString() + "]";
                var ValRuleUp = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(DownValue)).ToList();
                if (ValRuleUp != null)
                {
                    foreach (var item in ValRuleUp)
                    {
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(DownValue, UpValue);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// When false, the next selection change skips writing the form back. The first load sets
        /// it false, and the selection handler resets it to true every time.
        /// </summary>
        private bool isSaveCurrent = true;
        private System.Windows.Controls.ComboBoxItem comitem;
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDel.IsEnabled = (comRules.SelectedItem == null) ? false : true;
            if (isSaveCurrent)
            {
                // The form still shows the previous rule at this point, so it is written back into
                // currentSelRule before the form is cleared and rebound.
                SaveCurrent();
            }
            isSaveCurrent = true;
            if (comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }
            // The selected item is kept so that a later Loaded event can restore this selection.
            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                currentSelRule = comitem.DataContext as VoteRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }
    }
}
