/*
 * Edits the back rules of a workflow unit on a designer tab. A combo box lists each rule in
 * ReceiveRuleLst, and selecting one loads its conditions, error message, advance-mode check boxes
 * and parallel/cache flags into the controls. Before each switch, SaveCurrent writes the controls
 * back into the previous rule, so edits survive changing rules. Adding creates a numbered BackRule
 * and selects it. Deleting removes the rule from both the list and the combo box and renumbers
 * stored validation errors so their indexed paths still match. ErrorsResults is mapped onto the
 * controls through object-path keys built in GetDicValidaUI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Invokes;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleBack : MyTabBasePage
    {
        #region 全局变量
        /// <summary>
        /// Rule whose values the controls currently show. It is null while nothing is selected or
        /// the selected item holds no BackRule, and the load, save, validation and condition paths
        /// check for that first.
        /// </summary>
        private VALRELIO.Workflow.Process.Rules.BackRule currentSelRule;
        private VALRELIO.Workflow.Process.Unit _unit;
        public VALRELIO.Workflow.Process.Unit Unit
        {
            get { return _unit; }
            // The setter also hands the unit to the activity node control, so assigning the
            // backing field directly would leave that control out of step.
            set
            {
                _unit = value;
                this.controlActivityNode.CurrentUnit = this.Unit;
            }
        }
        /// <summary>
        /// Last selected combo box item. When set, a later Loaded event only restores this
        /// selection instead of rebuilding the list.
        /// </summary>
        private ComboBoxItem comitem = null;
        public ProcessList<VALRELIO.Workflow.Process.Rules.Rule> ReceiveRuleLst { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }
        #endregion
        #region 构造
        /// <summary>
        /// When true, the next SelectionChanged saves the controls into the old rule before
        /// switching. Loaded clears it so the selection made by LoadData skips that save, and
        /// SelectionChanged sets it back afterwards.
        /// </summary>
        private bool isSaveCurrent = true;

        List<ComboBoxData> AdvanceModeLst = new List<ComboBoxData>
        {
            {new ComboBoxData(){Name="重新流转",Value="ReFlow"}},
            {new ComboBoxData(){Name="直送",Value="flowToMe"}}
        };

        public TabRuleBack()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ControlRuleBack_Loaded);
        }

        /// <summary>
        /// Marks the controls of the selected rule with the results in ErrorsResults, using the
        /// key-to-control map from GetDicValidaUI. It returns early when no results are loaded.
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }

            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
        }

        public void ValidaUI()
        {
            if (ErrorsResults != null)
            {
                var resultValues = ErrorsResults.Results;

            }
        }
        #endregion

        #region 一般/基本函数
        /// <summary>
        /// Enables or disables all editing controls together. With isClear it also empties the
        /// texts and check boxes and detaches the rule from the activity node control, so values
        /// from the previous rule never show under the next one.
        /// </summary>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;
            this.controlMessage.IsEnabled = isEnable;
            this.btnControlMessage.IsEnabled = isEnable;
            this.txtBackCondition.IsEnabled = isEnable;
            this.btnControlBackCondition.IsEnabled = isEnable;
            this.controlCkReFlow.IsEnabled = isEnable;
            this.controlCkFlowToMe.IsEnabled = isEnable;
            this.controlCkExecutor.IsEnabled = isEnable;
            this.controlCkCancelParallel.IsEnabled = isEnable;
            this.controlCkFillParallel.IsEnabled = isEnable;
            this.controlCkCache.IsEnabled = isEnable;
            this.controlActivityNode.IsEnabled = isEnable;
            if (isClear)
            {
                txtCondition.Text = "";
                this.controlMessage.Text = "";
                this.txtBackCondition.Text = "";
                this.controlCkReFlow.IsChecked = false;
                this.controlCkFlowToMe.IsChecked = false;
                this.controlCkExecutor.IsChecked = false;
                this.controlCkCancelParallel.IsChecked = false;
                this.controlCkFillParallel.IsChecked = false;
                this.controlCkCache.IsChecked = false;
                this.controlActivityNode.srcBackRule = null;
            }
        }

        /// <summary>
        /// A later Loaded event, with comitem already set, restores the selection. The first load
        /// starts with disabled controls and fills the combo box.
        /// </summary>
        private void ControlRuleBack_Loaded(object sender, RoutedEventArgs e)
        {
            if (comitem != null)
            {
                this.comRules.SelectedItem = comitem;
                return;
            }

            isSaveCurrent = false;
            InitDispaly(false, false);
            LoadData();
            ValidaUI();
        }

        /// <summary>
        /// Rebuilds the combo box with one item per rule, each carrying the rule as its
        /// DataContext. It then selects the first item, which makes comRules_SelectionChanged load
        /// it. An empty list gets a fresh rule through btnAdd_Click instead. A null list leaves the
        /// combo box untouched.
        /// </summary>
        private void LoadData()
        {
            if (this.ReceiveRuleLst == null)
            {
                return;
            }

            this.comRules.Items.Clear();
            if (ReceiveRuleLst.Count <= 0)
            {
                this.btnAdd_Click(null, null);
                return;
            }
            else
            {
                foreach (VALRELIO.Workflow.Process.Rules.Rule item in ReceiveRuleLst)
                {
                    ComboBoxItem comitem = new ComboBoxItem();
                    comitem.Content = item.Name;
                    comitem.DataContext = item;
                    // Each item shows its own validation state, looked up by the rule's
                    // ObjectPath.
                    ValidationTool.ValidadRuleComboxItem(comitem, ErrorsResults, item.ObjectPath);
                    comRules.Items.Add(comitem);
                }
                this.comRules.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copies the selected rule into the controls. It relies on InitDispaly(true, true) having
        /// cleared them first, because the advance-mode boxes are only ever set to true here.
        /// </summary>
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                txtCondition.Text = string.IsNullOrEmpty(currentSelRule.Condition.Name) ? "" : currentSelRule.Condition.Name;
                this.txtBackCondition.Text = currentSelRule.BackCondition.Name == null ? "" : currentSelRule.BackCondition.Name;
                this.controlMessage.Text = string.IsNullOrEmpty(this.currentSelRule.ErrorMessages.GetValue("")) ? "" : this.currentSelRule.ErrorMessages.GetValue("");
                // ThenAdvanceMode is a semicolon list. For example, "default;executor" checks
                // ReFlow and Executor and leaves FlowToMe as cleared. Any other token is ignored.
                string[] fg = currentSelRule.ThenAdvanceMode.Split(';');
                foreach (var item in fg)
                {
                    if (item == "default")
                    {
                        this.controlCkReFlow.IsChecked = true;
                    }
                    if (item == "me")
                    {
                        this.controlCkFlowToMe.IsChecked = true;
                    }
                    if (item == "executor")
                    {
                        this.controlCkExecutor.IsChecked = true;
                    }
                }

                this.controlCkFillParallel.IsChecked = currentSelRule.FillParallel;
                this.controlCkCancelParallel.IsChecked = currentSelRule.CancelParallel;
                this.controlCkCache.IsChecked = currentSelRule.CacheControl;

                this.controlActivityNode.srcBackRule = currentSelRule;
            }
        }

        /// <summary>
        /// Reverse of InitRule: writes the control values into currentSelRule, then has the
        /// activity node control save its own part. With no rule selected, nothing is written.
        /// </summary>
        private bool SaveCurrent()
        {
            bool isTrue = true;

            if (this.currentSelRule != null)
            {
                this.currentSelRule.ErrorMessages.SetValue(this.controlMessage.Text, "");

                // Builds the list InitRule parses. With ReFlow and Executor checked, "default;" +
                // "executor;" gives "default;executor;", and TrimEnd leaves "default;executor".
                // With nothing checked, the result is an empty string.
                string ThenAdvanceMode = "";
                if (controlCkReFlow.IsChecked == true)
                {
                    ThenAdvanceMode = "default;";
                }
                if (controlCkFlowToMe.IsChecked == true)
                {
                    ThenAdvanceMode += "me;";
                }
                if (controlCkExecutor.IsChecked == true)
                {
                    ThenAdvanceMode += "executor;";
                }

                ThenAdvanceMode = ThenAdvanceMode.TrimEnd(';');
                this.currentSelRule.ThenAdvanceMode = ThenAdvanceMode;
                // IsChecked.Value needs each box to hold true or false rather than null.
                this.currentSelRule.FillParallel = this.controlCkFillParallel.IsChecked.Value;
                this.currentSelRule.CancelParallel = this.controlCkCancelParallel.IsChecked.Value;
                this.currentSelRule.CacheControl = this.controlCkCache.IsChecked.Value;

                this.controlActivityNode.Save();
            }

            return isTrue;
        }

        /// <summary>
        /// Only the rule currently shown is written here; the other rules were saved when the
        /// selection left them.
        /// </summary>
        public override bool Save()
        {
            return SaveCurrent();
        }
        #endregion

        #region UI操作
        /// <summary>
        /// Opens the expression dialog on the rule's own Condition object. The callback only copies
        /// the returned condition's name into the text box.
        /// </summary>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }

            var dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        void dialg_DoBackCondition(VALRELIO.Workflow.Process.Common.Condition condition)
        {
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// Same as the condition button, but works on BackCondition and shows the name in
        /// txtBackCondition.
        /// </summary>
        private void btnControlBackCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }

            var dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackBackCondition);
            dialg.SrcCondition = currentSelRule.BackCondition;
            dialg.Show();
        }


        void dialg_DoBackBackCondition(VALRELIO.Workflow.Process.Common.Condition condition)
        {
            this.txtBackCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// Opens the language dialog on the rule's message values, bound to controlMessage. There
        /// is no null check here, so it depends on InitDispaly disabling this button while no rule
        /// is selected.
        /// </summary>
        private void btnControlMessage_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();
            dialg.SrcExpressionLst = this.currentSelRule.ErrorMessages.Values;
            dialg.TextBoxObject = this.controlMessage;
            dialg.IsVisbleExpress = true;
            dialg.Show();
        }

        /// <summary>
        /// Keeps the message value in step with every text change, including the text InitRule
        /// sets. SaveCurrent writes the same value again.
        /// </summary>
        private void controlMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            currentSelRule.ErrorMessages.SetValue(controlMessage.Text, "");
        }
        #endregion

        #region 校验
        /// <summary>
        /// Maps validation keys to controls. Each key is an object path, the path separator and a
        /// property name. The Value keys of both conditions map to their text boxes, and the rule's
        /// ToUnits key maps to the activity node grid. Returns null when no rule is selected.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            if (this.currentSelRule == null)
            {
                return null;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            string key = "";
            key = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.txtCondition);
            key = currentSelRule.BackCondition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.txtBackCondition);
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ToUnits";
            dic.Add(key, this.controlActivityNode.dgEntry);
            return dic;
        }
        #endregion
        #region 入口
        /// <summary>
        /// Order matters here. The old rule is saved before currentSelRule is cleared, the controls
        /// are cleared before InitRule fills them, and validation runs last so its markers apply to
        /// the newly loaded controls.
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDel.IsEnabled = this.comRules.SelectedItem == null ? false : true;
            if (isSaveCurrent)
            {
                SaveCurrent();
            }
            isSaveCurrent = true;
            currentSelRule = null;

            if (this.comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }


            comitem = this.comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                this.currentSelRule = comitem.DataContext as VALRELIO.Workflow.Process.Rules.BackRule;
                if (this.currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }

        /// <summary>
        /// Appends the new rule both to ReceiveRuleLst and as a combo box item, then selects it.
        /// That selection saves the previous rule and loads the new one. Name and ID share the
        /// number from GetCodeNewID.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            VALRELIO.Workflow.Process.Rules.BackRule backrule = new VALRELIO.Workflow.Process.Rules.BackRule();
            string newid = GetCodeNewID();
            backrule.Name = "回退规则" + newid;
            backrule.ID = "backRule" + newid;

            ReceiveRuleLst.Add(backrule);

            ComboBoxItem comitem = new ComboBoxItem();
            comitem.Content = backrule.Name;
            comitem.DataContext = backrule;
            this.comRules.Items.Add(comitem);
            this.comRules.SelectedItem = comitem;

        }

        /// <summary>
        /// The next number is one more than the largest value Sylib.GetNumberInt returns for any
        /// existing rule name. For example, names numbered 1 and 3 give "4", and an empty list
        /// gives "1". Numbers freed by deletions are not reused.
        /// </summary>
        private string GetCodeNewID()
        {
            //获取的编码的数字数组
            int[] temp = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                var nameLength = ReceiveRuleLst[i].Name.Length;
                temp[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }
            string result;
            if (temp.Count() <= 0)
                result = "1";
            else
                result = (temp.Max() + 1).ToString();
            return result;
        }

        /// <summary>
        /// The neighbour to select is chosen before deleting, while indexes still refer to the full
        /// list. It is the next item when one exists, otherwise the previous one. For example,
        /// deleting index 2 of three rules picks index 1.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem selComboBoxItem = null;
            int upIndex = this.comRules.SelectedIndex - 1;
            int downIndex = this.comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > downIndex)
            {
                selComboBoxItem = this.comRules.Items[downIndex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= upIndex && upIndex != -1)
            {
                selComboBoxItem = this.comRules.Items[upIndex] as ComboBoxItem;
            }

            var delItem = this.comRules.SelectedItem as ComboBoxItem;
            if (delItem != null)
            {
                var backRule = delItem.DataContext as VALRELIO.Workflow.Process.Rules.BackRule;
                // Error cleanup runs before removal, while SelectedIndex still gives the deleted
                // rule's position.
                DellErrorInfo(backRule, this.comRules.SelectedIndex);
                ReceiveRuleLst.Remove(backRule);
                this.comRules.Items.Remove(delItem);
            }

            if (selComboBoxItem != null)
            {
                this.comRules.SelectedItem = selComboBoxItem;
            }
        }


        /// <summary>
        /// Drops every validation result whose key contains the deleted rule's ObjectPath. It then
        /// renumbers the keys of all later rules down by one, so they match the list once the rule
        /// is removed.
        /// </summary>
        private void DellErrorInfo(VALRELIO.Workflow.Process.Rules.Rule delRule, int DelRuleIndex)
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
            {
                return;
            }

            //删除该表达式的所有错误信息
            List<ValidationResult> errorListDel = ErrorsResults.Results.Where(item => (item.ValidationUri.Key.Contains(delRule.ObjectPath))).ToList();
            if (errorListDel != null)
            {
                foreach (var item in errorListDel)
                {
                    this.ErrorsResults.Results.Remove(item);
                }
            }

            //将该表达式后面的错误信息的表达式顺序整体前移
            int updateIndex = DelRuleIndex + 1;
            // Example: deleting index 1 of 4 rules, with the count still 4 here, runs i from 2 to
            // 4 and rewrites "[2]" to "[1]", then "[3]" to "[2]", then "[4]" to "[3]". Going
            // upward moves each key only once, because a renamed key holds i-1 and later passes
            // search for higher indexes.
            string completePath = ReceiveRuleLst.ObjectPath;

            for (int i = updateIndex; i <= ReceiveRuleLst.Count; i++)
            {
                int upValue = i - 1;
                string DownPath = completePath + "[" + i + "]";
                var upPath = completePath + "[" + upValue + "]";
                List<ValidationResult> upItems = ErrorsResults.Results.Where(upItem => (upItem.ValidationUri.Key.Contains(DownPath))).ToList();
                if (upItems != null)
                {
                    foreach (var item in upItems)
                    {
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(DownPath, upPath);
                    }
                }
            }


        }
        #endregion

        #region 退回方式-与退回控制间的关系
        /// <summary>
        /// Each advance-mode click re-checks its own box when it has just unchecked the last one,
        /// so one mode stays selected.
        /// </summary>
        private void controlCkReFlow_Click(object sender, RoutedEventArgs e)
        {
            if (IsLastCheckedControl())
            {
                this.controlCkReFlow.IsChecked = true;
            }
        }

        private void controlCkFlowToMe_Click(object sender, RoutedEventArgs e)
        {
            if (IsLastCheckedControl())
            {
                this.controlCkFlowToMe.IsChecked = true;
            }
        }

        private void controlCkExecutor_Click(object sender, RoutedEventArgs e)
        {
            if (IsLastCheckedControl())
            {
                this.controlCkExecutor.IsChecked = true;
            }
        }

        /// <summary>
        /// 判断退回方式是不是只有自己一个被选中
        /// </summary>
        /// <returns></returns>
        private bool IsLastCheckedControl()
        {
            // True only when all three advance-mode boxes are unchecked.
            if (this.controlCkReFlow.IsChecked.Value == false && this.controlCkFlowToMe.IsChecked.Value == false && this.controlCkExecutor.IsChecked.Value == false)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
