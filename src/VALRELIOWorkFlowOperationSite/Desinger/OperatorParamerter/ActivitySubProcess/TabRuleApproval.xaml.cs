/*
 * Edits the approval rules of an activity on one designer tab. A combo box lists the rules in
 * ReceiveRuleLst, and selecting a rule fills the vote-item grid, remark, must-remark check box and
 * condition text from it. When the selection changes, the controls are first written back into the
 * rule that was selected before, and Save does the same for the current rule. Adding a rule gives
 * it the next number, while deleting one selects a neighbour and removes or renumbers its entries
 * in ErrorsResults. Validation results are matched to the combo box, its items, the grid and the
 * condition box by object path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Activities;
using System.Linq;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleApproval : MyTabBasePage
    {
        #region Validators
        /// <summary>
        /// Rule list being edited; its ObjectPath is the key prefix used to find and renumber
        /// validation results, so it must be set before the page loads.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Validation results shared with the caller; entries are removed and their keys rewritten
        /// in place when a rule is deleted.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        #endregion
        /// <summary>
        /// When false, the next selection change skips writing the controls back into
        /// currentSelRule; the flag is reset to true after that one change.
        /// </summary>
        bool isSaveCurrent = true;

        public TabRuleApproval()
        {
            InitializeComponent();
            // Setup needs the properties the caller assigns after construction, so it runs on
            // Loaded.
            this.Loaded += ControlRule_Loaded;
        }
        #region 验证
        /// <summary>
        /// 选择规则的时候调用的验证
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            // GetDicValidaUI returns null without a selected rule; this is only called from the
            // selection handler after a rule is selected.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }
        /// <summary>
        /// 其他UI验证
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            string dgLstRulesErrorPath = ReceiveRuleLst.ObjectPath;  
            // Only a result whose key equals the list's own path counts here, which is an error
            // about the rule list as a whole, and it is shown on the combo box.
            var currentResult=ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
                if (currentResult != null)
                    ValidationTool.ValidadRuleCombox(comRules, currentResult.Message);
        }
        #endregion 
        #region Page Loaded
        /// <summary>
        /// Page Loaded
        /// </summary>
        void ControlRule_Loaded(object sender, RoutedEventArgs e)
        {
            // On a repeated load the combo box still holds its items, so only the last selection
            // is restored and nothing is rebuilt.
            if (comitem != null)
            {
                comRules.SelectedItem = comitem;
                return;
            }
            // Keeps the first selection change raised by LoadData from writing the still-empty
            // controls into a rule.
            isSaveCurrent = false;
            InitDispaly(false, false);
            LoadData();
            ValidaUI();
        }

        /// <summary>
        /// 初始化显示界面
        /// </summary>
        /// <param name="isEnable"></param>
        void InitDispaly(bool isEnable, bool isClear)
        {
            controlGridVoteItem.IsEnabled = isEnable;
            ckMustRemark.IsEnabled = isEnable;
            txtRemark.IsEnabled = isEnable;
            btnRemark.IsEnabled = isEnable;
            btnCondition.IsEnabled = isEnable;
            txtCondition.IsEnabled = isEnable;
            // Clearing is separate from enabling, so the selection handler can both disable and
            // clear when nothing is selected.
            if (isClear)
            {
                controlGridVoteItem.SrcData = null;
                ckMustRemark.IsChecked = false;
                txtRemark.Text = "";
                txtCondition.Text = "";
            }
        }

        #endregion

        #region DispayRules
        /// <summary>
        /// 当页面重现加载时，RuleApproval目前就是存储ReceiveRuleLst
        /// </summary>
        void LoadData()
        {
            if (ReceiveRuleLst == null) return;
            comRules.Items.Clear();

            // An empty list gets one new rule at once, and adding it also selects it.
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);
                return;
            }

            foreach (Rule rule in ReceiveRuleLst)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = rule.Name;
                item.DataContext = rule;//绑定规则
                // Marks each item that has validation results under its rule's object path.
                ValidationTool.ValidadRuleComboxItem(item, ErrorsResults, rule.ObjectPath);
                comRules.Items.Add(item);
            }
            // Selecting the first item raises comRules_SelectionChanged, which fills the controls.
            comRules.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化规则的界面数据
        /// </summary>
        void InitRule()
        {
            if (currentSelRule != null)
            {
                txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;

                controlGridVoteItem.SrcData = currentSelRule.Approval.Items;

                // A null or empty remark is shown as empty text.
                txtRemark.Text = string.IsNullOrEmpty(currentSelRule.Approval.Remark.GetValue("")) ? "" : currentSelRule.Approval.Remark.GetValue("");

                if (currentSelRule.Approval.MustRemark)
                    ckMustRemark.IsChecked = true;
                else
                    ckMustRemark.IsChecked = false;

            }
        }
        #endregion

        #region Save
        private void SaveCurrent()
        {
            if (currentSelRule != null)
            {
                // Condition is not written here; the condition box is only filled from the
                // dialog's callback.
                currentSelRule.Approval.Remark.SetValue(txtRemark.Text, "");

                if (ckMustRemark.IsChecked.Value)
                    currentSelRule.Approval.MustRemark = true;
                else
                    currentSelRule.Approval.MustRemark = false;
                // Vote items are stored by the grid control itself, which was given the rule's
                // Approval.Items in InitRule.
                controlGridVoteItem.Save();
            }
        }
        public override bool Save()
        {
            SaveCurrent();
            return true;
        }
        #endregion

        #region 规则修改
        #region 投票规则切换
        /// <summary>
        /// 投票规则切换触发
        /// </summary>
        void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is possible only while an item is selected, so an empty list cannot be
            // deleted from.
            btnDel.IsEnabled = comRules.SelectedItem == null ? false : true;//0条时为不能删除
            if (isSaveCurrent)
            {
                // currentSelRule still refers to the rule selected before, so its edits are kept
                // before the controls are cleared.
                SaveCurrent();
            }
            isSaveCurrent = true;
            // Cleared before the controls are reset so the remark TextChanged handler does not
            // write the empty text into the old rule.
            currentSelRule = null;
            if (comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }
            // Remembered so a later Loaded can restore this selection.
            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                currentSelRule = comitem.DataContext as ApprovalRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    // Runs after InitRule so the error marks apply to the values just loaded.
                    ValidaSelectRule();
                }
            }
        }
        #endregion

        #region  AddRule
        //创建规则
        /// <summary>
        /// 创建下一个审批规则
        /// </summary>
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ApprovalRule rule = new ApprovalRule();
            // Numbering follows the largest number in the existing names, so the new name and ID
            // stay apart from every earlier rule.
            string NumberName = GetCodeNewID();
            rule.Name = "审批规则" + NumberName;
            rule.ID = "approvalRule" + NumberName;
            ReceiveRuleLst.Add(rule);

            ComboBoxItem item = new ComboBoxItem();
            item.Content = rule.Name;
            item.DataContext = rule;//绑定规则
            comRules.Items.Add(item);
            // Selecting the new item saves the previous rule and shows the new one.
            comRules.SelectedItem = item;
        }

        /// <summary>
        /// 创建ID的后缀 规则审批1
        /// </summary>
        /// <returns></returns>
        string GetCodeNewID()
        {
            // Holds the value Sylib.GetNumberInt returns for each existing rule name.
            int[] ids = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                ids[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }
            string currentID;
            if (ids.Count()<=0)
            {
                currentID = "1";
            }
            else
            { 
                // For example, names that give 1 and 3 result in "4". With no rules the result is
                // "1".
                currentID = (ids.Max() + 1).ToString();
            }

            return currentID;
        }
        #endregion

        #region  DelRule
        //删除规则并选择下一个规则
        /// <summary>
        /// 删除当前RULE
        /// </summary>
        void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem upItem = null;//上一个规则
            // Both neighbours are computed before the deletion because removing the item shifts
            // the indexes.
            int upIndex = comRules.SelectedIndex - 1;
            int downIndex = comRules.SelectedIndex + 1;
            //选择的时下一个规则
            if (ReceiveRuleLst.Count > downIndex)
            {
                // The next item is preferred; the previous one is chosen only when the deleted
                // rule is last.
                upItem = comRules.Items[downIndex] as ComboBoxItem;
            }//选择的时上一个规则
            else if (ReceiveRuleLst.Count >= upIndex && upIndex != -1)
            {
                upItem = comRules.Items[upIndex] as ComboBoxItem;
            }

            ComboBoxItem delItem = comRules.SelectedItem as ComboBoxItem;
            if (delItem != null)
            {
                ApprovalRule delRule = delItem.DataContext as ApprovalRule;
                // Must run while SelectedIndex still points at the rule being deleted, because it
                // renumbers the results of the rules after it.
                DellErrorInfo(delRule, comRules.SelectedIndex);
                ReceiveRuleLst.Remove(delRule);
                comRules.Items.Remove(delItem);
            }

            //移动下一个规则到当前所选的工作规则
            if (upItem != null)
            {
                // Selecting the neighbour loads it into the controls. With no neighbour the
                // controls stay as the removal left them.
                comRules.SelectedItem = upItem;
            }
        }

        /// <summary>
        /// 删除审批规则下错误信息
        /// </summary>
        /// <param name="delRule"></param>
        /// <param name="DelRuleIndex"></param>
        void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
                return;
            // Every result whose key contains the deleted rule's path is removed, including
            // results about that rule's items and condition.
            List<ValidationResult> DelRows = ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (DelRows != null)
            {
                foreach (var item in DelRows)
                {
                    ErrorsResults.Results.Remove(item);
                }
            }
            //更新INDEX;
            int beginIndex = DelRuleIndex + 1;
            string ruleKeyPath = ReceiveRuleLst.ObjectPath;
            // Runs in ascending order so that, for example, after deleting index 0 the keys for
            // [1] become [0] before the keys for [2] become [1], and two rules never share an
            // index.
            for (int InreasedIndex = beginIndex; InreasedIndex <= ReceiveRuleLst.Count; InreasedIndex++)
            {
                int downRuleIndex = InreasedIndex - 1;
                string downValue = ruleKeyPath + "[" + InreasedIndex.ToString() + "]";
                string upValue = ruleKeyPath + "[" + downRuleIndex.ToString() + "]";
                List<ValidationResult> UpIndexchangeRows = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (UpIndexchangeRows != null)
                {
                    foreach (var item in UpIndexchangeRows)
                    {
                        // Only the indexed part of the key changes, so the rest of the result's
                        // path stays the same.
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 选择规则UI
        /// <summary>
        /// 目前规则ITEM
        /// </summary>
        private ApprovalRule currentSelRule;
        private ComboBoxItem comitem;
        #endregion

        #region 条件按钮
        /// <summary>
        /// 条件
        /// </summary>
        void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected rule there is no condition object to give to the dialog.
            if (currentSelRule == null)
            {
                return;//条件的值没有保存，点击添加条件的时候，如果没有保存持久类，则无法保持信息
            }
            DlgEasyExpress customDialog = new DlgEasyExpress();
            customDialog.DoBackCondition += dialgCondition_DoBackCondition;
            customDialog.SrcCondition = currentSelRule.Condition;
            customDialog.Show();
        }

        /// <summary>
        /// 收到条件返回数据
        /// </summary>
        /// <param name="condition"></param>
        void dialgCondition_DoBackCondition(Condition condition)
        {
            // Only the displayed name is refreshed from the returned condition.
            txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }
        #endregion
        #region 多语言
        void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog customDialog = new DlgLanguageSetDialog();
            // The dialog gets the remark's value collection and the text box so it can edit both.
            customDialog.SrcNameLst = currentSelRule.Approval.Remark.Values;
            customDialog.TextBoxObject = txtRemark;
            customDialog.Show();
        }
        private void txtRemark_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule != null)
            {
                // Writes the remark on every keystroke, as well as on save.
                currentSelRule.Approval.Remark.SetValue(txtRemark.Text, "");
            }
        }
        #endregion

        #region Valida
        Dictionary<string, object> GetDicValidaUI()
        {
            // Without a selected rule there are no paths to map.
            if (currentSelRule == null) return null;
            Dictionary<string, object> DicPathToUI = new Dictionary<string, object>();
            string RulePath = currentSelRule.Approval.Items.ObjectPath;
            // Results for the rule's vote items are shown on the grid inside the vote-item
            // control.
            DicPathToUI.Add(RulePath, controlGridVoteItem.dgVoteItem);

            // The condition's value is addressed by its path plus the separator and "Value", and
            // errors for it are shown on the condition text box.
            RulePath = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            DicPathToUI.Add(RulePath, txtCondition);

            return DicPathToUI;
        }
        #endregion
    }
}
