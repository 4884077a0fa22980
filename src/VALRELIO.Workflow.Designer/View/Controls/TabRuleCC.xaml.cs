/*
 * Edits a list of CC rules held in ReceiveRuleLst. A combo box shows one item per rule, and each
 * item carries its rule as DataContext. Changing the selection first writes the editors back into
 * the previous rule, then clears and enables the editors, loads the new rule and reapplies
 * validation marks. Handlers share three fields: currentSelRule (the rule shown), comitem (the
 * last selected item) and isSaveCurrent (skips the write-back once after a fresh load).
 * ReceiveRuleLst must be set before Loaded fires, and adding or deleting keeps the list, the combo
 * items and the error keys in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleCC : MyTabBasePage
    {
        /// <summary>
        /// 创建前规则集合
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Validation results whose ValidationUri keys are object-path strings; when it or its
        /// Results is null, ValidaSelectRule and DellErrorInfo do nothing.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// 是否保存当前规则
        /// </summary>
        bool isSaveCurrent = true;
        private List<ComboBoxData> listTipsMode = new List<ComboBoxData> { new ComboBoxData { Name = "5*8", Value = "5*8" }, new ComboBoxData { Name = "7*24", Value = "7*24" } };

        /// <summary>
        /// These value pairs match what SaveCurrent writes for cbPrior indices 1 and 2 and what
        /// InitRule tests for.
        /// </summary>
        private List<ComboBoxData> listPriority = new List<ComboBoxData> { new ComboBoxData { Name = " ", Value = "0" }, 
                                                                         new ComboBoxData { Name = "高", Value = "1" }, 
                                                                         new ComboBoxData { Name = "低", Value = "-1" } };
        private List<ComboBoxData> listWhen = new List<ComboBoxData> { new ComboBoxData { Name = "任务完成", Value = "finish" }, 
                                                                 new ComboBoxData { Name = "任务中止", Value = "abort" } };

        private List<ComboBoxData> listCreateTask = new List<ComboBoxData> { new ComboBoxData { Name = "不创建任务", Value = "false" }, 
                                                                           new ComboBoxData { Name = "创建任务", Value = "true" } };
        private List<ComboBoxData> listSelectMode = new List<ComboBoxData> { new ComboBoxData { Name = "单人处理", Value = "single" }, 
                                                                           new ComboBoxData { Name = "多人处理", Value = "multi" } };
        private List<ComboBoxData> listExecuteMode = new List<ComboBoxData> { new ComboBoxData { Name = "抢占", Value = "preempt" }, 
                                                                         new ComboBoxData { Name = "并行", Value = "paralle" }, 
                                                                         new ComboBoxData { Name = "顺序", Value = "serial" } };
        private List<ComboBoxData> listPreemptMode = new List<ComboBoxData> { new ComboBoxData { Name = "打开时", Value = "open" }, 
                                                                           new ComboBoxData { Name = "执行时", Value = "execute" } };
        private List<ComboBoxData> listAllocMode = new List<ComboBoxData> { new ComboBoxData { Name = "共同分配", Value = "together" }, 
                                                                      new ComboBoxData { Name = "独立分配", Value = "alone" } };
        private List<ComboBoxData> listOpenAction = new List<ComboBoxData> { new ComboBoxData { Name = "标准", Value = "standard" }, 
                                                                         new ComboBoxData { Name = "自动流转", Value = "advance" }, 
                                                                         new ComboBoxData { Name = "自动完成", Value = "finish" } };
        private List<ComboBoxData> listFinishMode = new List<ComboBoxData> { new ComboBoxData { Name = "全部完成", Value = "all" }, 
                                                                          new ComboBoxData { Name = "设置完成率", Value = "select" } };
        private List<ComboBoxData> listImportant = new List<ComboBoxData> { new ComboBoxData { Name = "重要", Value = "2" }, 
                                                                          new ComboBoxData { Name = "普通", Value = "1" }, 
                                                                          new ComboBoxData { Name = "不重要", Value = "0" } };
        /// <summary>
        /// Set only in comRules_SelectionChanged and null while no CCRule is selected; SaveCurrent
        /// writes into it and InitRule reads from it.
        /// </summary>
        private CCRule currentSelRule;//当前选中规则
        /// <summary>
        /// Kept after each selection so that a later Loaded event reselects this item instead of
        /// rebuilding the combo box from the list.
        /// </summary>
        private ComboBoxItem comitem;
        public TabRuleCC()
        {
            InitializeComponent();
            // Loaded can fire more than once for a WPF control, which is why the handler branches
            // on comitem.
            this.Loaded += new RoutedEventHandler(ControlUserTaskRuleExecution_Loaded);
        }
        /// <summary>
        /// 验证选中项
        /// </summary>
        public void ValidaSelectRule()
        {
            // Without results there is nothing to mark, so tabs, fields and child grids keep their
            // current state.
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
                return;
            // Tab keys map rule sub-paths to TabItems and field keys map them to individual text
            // boxes; both dictionaries are built from currentSelRule.
            ValidationTool.ValidaUITab(this.ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
            // The handler grid and operate control each get the shared results and mark their own
            // rows.
            this.controlGridHandler.ErrorsResults = this.ErrorsResults;
            this.controlGridHandler.ValidaUI();
            this.controlGridTaskAttribute.ErrorsResults = this.ErrorsResults;
            this.ControlOperate.ErrorsResults = this.ErrorsResults;
            this.ControlOperate.ValidaUI();
        }
        public void ValidaUI()
        {
        }

        /// <summary>
        /// isEnable locks or unlocks every editor at once; isClear also blanks them, so values of
        /// the previously shown rule cannot remain visible after a switch.
        /// </summary>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;
            this.controlTopics.IsEnabled = isEnable;
            this.btnTopics.IsEnabled = isEnable;
            this.controlContent.IsEnabled = isEnable;
            this.btnContent.IsEnabled = isEnable;
            this.cbPrior.IsEnabled = isEnable;
            this.controlUI.IsEnabled = isEnable;
            this.controlGridTaskAttribute.IsEnabled = isEnable;
            this.tbControl.IsEnabled = isEnable;
            this.btnTipsMode.IsEnabled = isEnable;
            this.controlGridHandler.IsEnabled = isEnable;
            this.ControlOperate.IsEnabled = isEnable;
            if (isClear)
            {
                this.txtCondition.Text = "";
                this.controlTopics.Text = "";
                this.controlContent.Text = "";
                this.cbPrior.SelectedItem = null;
                this.txtPriorExpress.Tag = null;
                this.txtPriorExpress.Text = "";
                this.controlUI.ReceiveUI = null;
                this.controlGridTaskAttribute.AttributeGrid.ItemsSource = null;
                this.controlGridHandler.OrgGrid.ItemsSource = null;
                this.ControlOperate.SrcOperatelst = null;
            }
        }
        #region 初始化
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            // On a repeat load the combo already holds its items, so reselecting the remembered
            // item reloads that rule into the editors.
            if (this.comitem != null)
            {
                this.comRules.SelectedItem = this.comitem;
            }
            else
            {
                isSaveCurrent = false;
                // Editors stay disabled until a selection change enables them for a selected rule.
                this.InitDispaly(false, false);
                LoadData();
                ValidaUI();
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            if (this.ReceiveRuleLst == null)
                return;
            // Items are rebuilt from scratch, so each entry in ReceiveRuleLst appears exactly
            // once.
            this.comRules.Items.Clear();
            if (this.ReceiveRuleLst.Count <= 0)
            {
                // An empty list gets one new rule at once; btnAdd_Click adds it and selects it,
                // which loads it into the editors.
                this.btnAdd_Click(null, null);
                return;
            }
            ComboBoxItem item;
            foreach (var list in this.ReceiveRuleLst)
            {
                item = new ComboBoxItem();
                item.Content = list.Name;
                item.DataContext = list;
                // Marks the item by its rule's ObjectPath so rules that have errors stand out in
                // the list.
                ValidationTool.ValidadRuleComboxItem(item, this.ErrorsResults, list.ObjectPath);
                this.comRules.Items.Add(item);
            }
            // Selecting index 0 raises comRules_SelectionChanged, which loads the first rule.
            this.comRules.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载人工规则
        /// </summary>
        private void InitRule()
        {
            // Relies on InitDispaly(true, true) having blanked the editors first, since the
            // expression box is only set in one branch.
            if (this.currentSelRule != null)
            {
                this.txtCondition.Text = this.currentSelRule.Condition.Name == null ? "" : this.currentSelRule.Condition.Name;
                this.controlTopics.Text = string.IsNullOrEmpty(this.currentSelRule.Topics.GetValue(""))? "" : this.currentSelRule.Topics.GetValue("");
                this.controlContent.Text = string.IsNullOrEmpty(this.currentSelRule.Content.GetValue(""))? "" : this.currentSelRule.Content.GetValue("");
                this.controlUI.ReceiveUI = this.currentSelRule.UI;
                // "1" selects index 1 and "-1" selects index 2. Any other non-empty value is
                // treated as an expression: its name goes into txtPriorExpress, the raw value into
                // Tag, and index 3 is selected. For example, a Value of "2" takes the expression
                // path. An empty value selects index 0.
                if (this.currentSelRule.Priority.Value == "1")
                    this.cbPrior.SelectedIndex = 1;
                else if (this.currentSelRule.Priority.Value == "-1")
                    this.cbPrior.SelectedIndex = 2;
                else
                {
                    if (!string.IsNullOrEmpty(this.currentSelRule.Priority.Value))
                    {
                        this.txtPriorExpress.Text = string.IsNullOrEmpty(this.currentSelRule.Priority.Name) ? "" : this.currentSelRule.Priority.Name;
                        this.txtPriorExpress.Tag = this.currentSelRule.Priority.Value;
                        this.cbPrior.SelectedIndex = 3;
                    }
                    else
                        this.cbPrior.SelectedIndex = 0;
                }
                // Child controls receive the rule's own collections and write them back in their
                // Save methods.
                this.controlGridTaskAttribute.SrcData = this.currentSelRule.TaskAttributes;
                this.controlGridHandler.InitData(this.currentSelRule.Executors, this.currentSelRule.ExecutorRanges);
                this.ControlOperate.SrcOperatelst = this.currentSelRule.Operates;
            }
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存当前规则内容
        /// </summary>
        /// <returns>保存成功返回true，不成功返回false</returns>
        private bool SaveCurrent()
        {
            // No step sets this to false, so the method returns true whenever it returns.
            bool isSaveSuccess = true;
            if (this.currentSelRule != null)
            {
                // Topics and Content are also written on every TextChanged; writing here once more
                // covers the final state of the boxes.
                this.currentSelRule.Topics.SetValue(controlTopics.Text,"");
                this.currentSelRule.Content.SetValue(controlContent.Text, "");
                // This is the reverse of the mapping in InitRule. Index 0 clears both name and
                // value. At index 3, an empty text and a null Tag store null for both. An index of
                // -1 matches no case and leaves Priority unchanged.
                switch (this.cbPrior.SelectedIndex)
                {
                    case 0:
                        this.currentSelRule.Priority.Name = null;
                        this.currentSelRule.Priority.Value = null;
                        break;
                    case 1:
                        this.currentSelRule.Priority.Name = "高";
                        this.currentSelRule.Priority.Value = "1";
                        break;
                    case 2:
                        this.currentSelRule.Priority.Name = "低";
                        this.currentSelRule.Priority.Value = "-1";
                        break;
                    case 3:
                        this.currentSelRule.Priority.Name = string.IsNullOrEmpty(this.txtPriorExpress.Text) ? null : this.txtPriorExpress.Text;
                        this.currentSelRule.Priority.Value = this.txtPriorExpress.Tag == null ? null : this.txtPriorExpress.Tag.ToString();
                        break;
                }
                // Each child control writes its own grid edits back into the rule.
                this.controlGridTaskAttribute.Save();
                this.controlGridHandler.Save();
                this.ControlOperate.Save();
            }
            return isSaveSuccess;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // Entry point the host page calls; only the rule now shown is written, because earlier
            // rules were written when the selection left them.
            return this.SaveCurrent();
        }
        #endregion

        #region 规则条件
        /// <summary>
        /// 设置规则条件表达式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
                return;

            // The dialog receives the rule's Condition object as SrcCondition; the callback only
            // refreshes the displayed name.
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = this.currentSelRule.Condition;
            dialg.Show();
        }
        /// <summary>
        /// 获取规则条件
        /// </summary>
        /// <param name="condition"></param>
        private void dialg_DoBackCondition(Condition condition)
        {
            // A null or empty name shows as an empty box.
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name)? "" : condition.Name;
        }
        #endregion

        #region 任务描述
        /// <summary>
        /// 对主题语言设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the rule's topic value list and the text box to fill; the text
            // change then reaches the rule through controlTopics_TextChanged.
            DlgLanguageSetDialog dlg = new DlgLanguageSetDialog();
            dlg.SrcExpressionLst = this.currentSelRule.Topics.Values;
            dlg.TextBoxObject = this.controlTopics;
            dlg.IsVisbleExpress = true;
            dlg.Show();
        }
        /// <summary>
        /// 任务内容编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as btnTopics_Click, applied to the rule's content values and text box.
            DlgLanguageSetDialog dlg = new DlgLanguageSetDialog();
            dlg.SrcExpressionLst = this.currentSelRule.Content.Values;
            dlg.TextBoxObject = this.controlContent;
            dlg.IsVisbleExpress = true;
            dlg.Show();
        }
        /// <summary>
        /// 手动编辑之后赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This guard matters during a selection change: currentSelRule is nulled before the
            // editors are cleared, so blanking the box does not wipe the previous rule's topic.
            if (currentSelRule == null)
                return;
            this.currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
        }
        /// <summary>
        /// 手动编辑之后赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same guard as controlTopics_TextChanged, for the content box.
            if (currentSelRule == null)
                return;
            this.currentSelRule.Content.SetValue(this.controlContent.Text, "");
        }
        #endregion

        #region 优先级
        /// <summary>
        /// 选中表达式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            // The rule's Priority pair is handed in as ExpressionKeyValue, and the result returns
            // through dialog_DoBackExpression.
            DlgExpressionDialog dlg = new DlgExpressionDialog();
            dlg.IsBtnName = true;
            dlg.ExpressionKeyValue = this.currentSelRule.Priority;
            dlg.DoBackExpression += new VALRELIO.Workflow.Designer.MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dlg.Show();
        }
        /// <summary>
        /// 处理优先级表达式
        /// </summary>
        /// <param name="expression"></param>
        private void dialog_DoBackExpression(Expression expression)
        {
            // The expression value is kept in Tag and its name in Text, with nulls turned into "".
            // Switching to index 3 makes SaveCurrent store them through its expression branch.
            this.txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            this.txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            this.cbPrior.SelectedIndex = 3;
        }
        #endregion
        #region 验证
        /// <summary>
        /// 验证页签跳转字典
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> GetDicValidaTab()
        {
            // Keys are the rule's ObjectPath, the separator and a child name; for a rule at path
            // P, "P" + separator + "ExecutorRanges" maps to the handler tab. Dictionary.Add throws
            // if two keys come out equal.
            if (this.currentSelRule == null)
                return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string uidateKey;
            //经办人范围
            uidateKey = this.currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecutorRanges";
            dic.Add(uidateKey, this.tiHandler);
            //属性
            uidateKey = this.currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "TaskAttributes";
            dic.Add(uidateKey.Trim(), this.tiTaskProperty);
            //权限
            uidateKey = this.currentSelRule.Operates.ObjectPath;
            dic.Add(uidateKey.Trim(), this.tiOperate);
            return dic;
        }
        /// <summary>
        /// 验证UI控件字段
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> GetDicValidaUI()
        {
            // With no rule selected there is nothing to map, and null is returned.
            if (this.currentSelRule == null)
                return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string uidateKey;
            //条件
            uidateKey = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(uidateKey, this.txtCondition);
            //主题
            uidateKey = this.currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            dic.Add(uidateKey, this.controlTopics);
            return dic;
        }
        #endregion
        #region 按钮操作
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is only possible while some item is selected.
            this.btnDel.IsEnabled = (this.comRules.SelectedItem == null) ? false : true;
            //保存之前的选中数据
            if (isSaveCurrent)
                this.SaveCurrent();
            isSaveCurrent = true;
            // Nulling the rule before InitDispaly clears the boxes makes the TextChanged handlers
            // ignore that clearing.
            currentSelRule = null;
            if (this.comRules.SelectedItem != null)
                this.InitDispaly(true, true);
            else
                this.InitDispaly(false, true);

            // Remembered so that a later Loaded event can restore this selection.
            this.comitem = this.comRules.SelectedItem as ComboBoxItem;
            if (this.comitem != null)
            {
                this.currentSelRule = this.comitem.DataContext as CCRule;
                if (this.currentSelRule != null)
                {
                    InitRule();
                    // Runs after InitRule so the marks apply to the freshly filled editors.
                    this.ValidaSelectRule();
                }
            }

        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new rule gets matching name and ID suffixes from GetCodeNewID. Selecting its
            // item raises SelectionChanged, which saves the previous rule and loads this one.
            CCRule rule = new CCRule();
            string num = GetCodeNewID();
            rule.Name = "抄送规则" + num;
            rule.ID = "cCRule" + num;
            this.ReceiveRuleLst.Add(rule);
            ComboBoxItem item = new ComboBoxItem();
            item.Content = rule.Name;
            item.DataContext = rule;
            this.comRules.Items.Add(item);
            this.comRules.SelectedItem = item;
        }
        /// <summary>
        /// 获取新建代码的编号
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {
            // Each existing rule name is turned into a number with Sylib.GetNumberInt, and the new
            // number is the largest plus one. An empty list yields "1". If the names yield 1 and
            // 3, the result is "4"; gaps are never refilled.
            int[] a = new int[this.ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                a[i] = Sylib.GetNumberInt(this.ReceiveRuleLst[i].Name);
            }
            string newid;
            if (a.Count() <= 0)
                newid = "1";
            else
                newid = (a.Max() + 1).ToString();
            return newid;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The item to select after deleting is the next one if it exists, otherwise the
            // previous one. With three rules and index 2 selected, nextIndex 3 is not below Count
            // 3 and beforeIndex 1 is chosen. With a single rule, no item is chosen and the combo
            // is left without a selection.
            ComboBoxItem beforeItem = null;
            int beforeIndex = this.comRules.SelectedIndex - 1;
            int nextIndex = this.comRules.SelectedIndex + 1;
            if (this.ReceiveRuleLst.Count > nextIndex)
                beforeItem = this.comRules.Items[nextIndex] as ComboBoxItem;
            else if (this.ReceiveRuleLst.Count >= beforeIndex && beforeIndex != -1)
                beforeItem = this.comRules.Items[beforeIndex] as ComboBoxItem;
            ComboBoxItem seleItem = this.comRules.SelectedItem as ComboBoxItem;
            if (seleItem != null)
            {
                CCRule seleRule = seleItem.DataContext as CCRule;
                // Errors are cleaned up and re-keyed while the rule is still in the list, because
                // the renumbering loop reads the list's count before removal.
                DellErrorInfo(seleRule, this.comRules.SelectedIndex);
                this.ReceiveRuleLst.Remove(seleRule);
                this.comRules.Items.Remove(seleItem);
            }
            if (beforeItem != null)
                this.comRules.SelectedItem = beforeItem;
        }
        /// <summary>
        /// 删除错误信息
        /// </summary>
        /// <param name="delRule"></param>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null || this.ErrorsResults.Results.Count < 0)
                return;
            // Every result whose key contains the deleted rule's path is dropped, which includes
            // results for its child elements.
            List<ValidationResult> resultLst = this.ErrorsResults.Results
                                             .Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (resultLst != null)
            {
                foreach (ValidationResult result in resultLst)
                {
                    this.ErrorsResults.Results.Remove(result);
                }
            }
            #region 聚合路径更新
            //更新聚合路径
            int upindex = DelRuleIndex + 1;//更新位置
            string oldUidate, upValue, downValue;
            // Rules after the deleted one move down by one position, so error keys under the list
            // path are renumbered. Deleting index 1 from four rules gives upindex 2 and i running
            // from 2 to 4, which rewrites [2] to [1], [3] to [2] and [4] to [3]. Going in
            // ascending order means a key already moved to [i-1] is not matched again.
            upValue = this.ReceiveRuleLst.ObjectPath;
            for (int i = upindex; i <= this.ReceiveRuleLst.Count; i++)
            {
                int upnew = i - 1;
                downValue = upValue + "[" + i.ToString() + "]";
                oldUidate = upValue + "[" + upnew.ToString() + "]";
                List<ValidationResult> upResultLst = this.ErrorsResults.Results
                                               .Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (upResultLst != null)
                {
                    foreach (ValidationResult result in upResultLst)
                    {
                        result.ValidationUri.Key = result.ValidationUri.Key.Replace(downValue, oldUidate);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 重要性 超时
        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            DlgTipsMode dlg = new DlgTipsMode();
            // The rule's Tips object is passed to the dialog directly, and no callback is
            // attached.
            dlg.SrcTips = this.currentSelRule.Tips;
            dlg.Show();
        }
        #endregion



        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the expression box selects the expression option (index 3), so SaveCurrent
            // reads the priority from txtPriorExpress.
            this.cbPrior.SelectedIndex = 3;
        }
    }


}
