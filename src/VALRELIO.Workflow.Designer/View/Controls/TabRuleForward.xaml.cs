/*
 * A WPF tab page that edits a list of forward rules (AdvanceRule) one at a time through the
 * comRules combo box. On load it builds one combo item per rule in ReceiveRuleLst, with the rule
 * as DataContext, and selects the first; when the list is empty it adds a new rule instead. Each
 * selection change writes the controls back into the rule being left, clears the controls, fills
 * them from the newly selected rule and marks that rule's errors from ErrorsResults on the
 * matching controls. Deleting a rule also removes its validation results and renumbers the indexed
 * paths of later results; Save writes back the rule currently shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using System.Linq;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleForward : MyTabBasePage
    {
        /// <summary>
        /// 传进来需要的流转规则的集合
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }

        /// <summary>
        /// 当前选中的流转规则
        /// </summary>
        private AdvanceRule  currentSelRule;

        /// <summary>
        /// comboxItem
        /// </summary>
        ComboBoxItem comitem;

        /// <summary>
        /// 当前查看的任务
        /// </summary>
        public Unit CurrentUnit { get; set; }

        /// <summary>
        /// 保存校验结果集合
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// When false, the next comRules_SelectionChanged skips writing the controls back into
        /// currentSelRule; that handler sets it to true again, so it suppresses only one save.
        /// </summary>
        private bool isSaveCurrent = true;

        /// <summary>
        /// 初始化
        /// </summary>
        public TabRuleForward()
        {
            InitializeComponent();

            // Data is loaded in the Loaded handler and not here, so ReceiveRuleLst, ErrorsResults
            // and CurrentUnit must be set before the control is loaded.
            this.Loaded += new RoutedEventHandler(ControlUserTaskRuleExecution_Loaded);
        }

        /// <summary>
        /// 规则窗口的UI的控件校验
        /// </summary>
        public void ValidaSelectRule()
        {
            // No validation results means nothing to mark; otherwise ValidaEelement gets the map
            // from object path to control built by GetDicValidaUI for the current rule.
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;

             ValidationTool.ValidaEelement(ErrorsResults ,GetDicValidaUI() );
        }

        #region ValidaDataModel

        /// <summary>
        /// 校验规则是否符合要求
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults != null)
            {
                var results = this.ErrorsResults.Results;
            }
        }

        #endregion


        /// <summary>
        /// 初始化显示
        /// </summary>       
        private void InitDispaly(bool isEnable, bool isClear)
        {
            // Only the condition, message and checkbox controls are switched here;
            // controlPredefined and controljump are not touched and get new data from InitRule
            // instead.
            txtCondition.IsEnabled = isEnable;
            btnCondition.IsEnabled = isEnable;
            txtForwardCondition.IsEnabled = isEnable;
            btnControlForwardCondition.IsEnabled = isEnable;
            controlMessage.IsEnabled = isEnable;
            btnControlMessage.IsEnabled = isEnable;
            controlCkJoinParallel.IsEnabled = isEnable;
            controlCkWaitParallel.IsEnabled = isEnable;
            controlCkCancelParallel.IsEnabled = isEnable;
            controlCkCacheControl.IsEnabled = isEnable;
            controlCkSend.IsEnabled = isEnable;
            // Clearing resets both texts and the message and unchecks all five boxes, so a rule
            // with nothing selected shows empty values rather than those of the previous rule.
            if (isClear)
            {
                txtCondition.Text = string.Empty;
                txtForwardCondition.Text = string.Empty;
                controlMessage.Text = string.Empty;
                controlCkJoinParallel.IsChecked = false;
                controlCkWaitParallel.IsChecked = false;
                controlCkCancelParallel.IsChecked = false;
                controlCkCacheControl.IsChecked = false;
                controlCkSend.IsChecked = false;
            }                    

        }

        /// <summary>
        /// UserControl载入完毕时触发
        /// </summary>
        private void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            // comitem is set only after a selection, so a non-null value means the page was loaded
            // before (Loaded can fire again in WPF); it then reselects the remembered item rather
            // than rebuilding the list.
            if (comitem != null)
            {
                this.comRules.SelectedItem = comitem;
            }
            else
            {
                // Suppresses the save for the selection LoadData makes, so the empty, disabled
                // controls are not written into a rule.
                isSaveCurrent = false;
                this.InitDispaly(false, false);
                this.LoadData();
                ValidaUI();
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void LoadData()
        {
            if (this.ReceiveRuleLst == null)
                return;
            // The items are cleared first so a repeated load does not add each rule twice.
            this.comRules.Items.Clear();
            if (ReceiveRuleLst.Count > 0)
            {
                foreach (Rule item in ReceiveRuleLst)
                {
                    var comboxItem = new ComboBoxItem();
                    comboxItem.Content = item.Name;

                    //绑定内容
                    comboxItem.DataContext = item;

                    //绑定对象路径
                    ValidationTool.ValidadRuleComboxItem(comboxItem, this.ErrorsResults, item.ObjectPath);

                    // Items are added in list order, so a combo index equals the rule's index in
                    // ReceiveRuleLst, which btnDel_Click and DellErrorInfo rely on.
                    this.comRules.Items.Add(comboxItem);
                }

                //默认选择第一个
                this.comRules.SelectedIndex = 0;
            }
            else
            {
                // btnAdd_Click ignores its arguments; for an empty list it creates, adds and
                // selects a first rule, so the page opens with one rule to edit.
                this.btnAdd_Click(null, null);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                // Null or empty condition names are shown as an empty text box.
                txtCondition.Text = string.IsNullOrEmpty (currentSelRule.Condition.Name)?"":currentSelRule.Condition.Name;
                txtForwardCondition.Text = string.IsNullOrEmpty(currentSelRule.AdvanceCondition.Name) ? "" : currentSelRule.AdvanceCondition.Name;
                // The message is read with the key "", the same key SaveCurrent uses to write it
                // back.
                controlMessage.Text = string.IsNullOrEmpty(currentSelRule.ErrorMessages.GetValue("")) ? "" : currentSelRule.ErrorMessages.GetValue("");
                controlCkJoinParallel.IsChecked = currentSelRule.JoinParallel;
                controlCkWaitParallel.IsChecked = currentSelRule.WaitParallel;
                controlCkCancelParallel.IsChecked = currentSelRule.CancelParallel;
                controlCkCacheControl.IsChecked = currentSelRule.CacheControl;
                controlCkSend.IsChecked = currentSelRule.Force;

                // The two sub-controls get the rule's Predefined and Jump collections; their own
                // Save is called from SaveCurrent.
                controlPredefined.CurrentUnit = this.CurrentUnit;
                controlPredefined.SrcUnitsRef = currentSelRule.Predefined;

                controljump.CurrentUnit = this.CurrentUnit;
                controljump.SetEnableName = "允许跳转";
                controljump.SrcUnitsRef = currentSelRule.Jump;
            }
        }

        /// <summary>
        /// 保存当前的规则
        /// </summary>
        private bool SaveCurrent()
        {
            bool isSuccess = true;
            if (currentSelRule != null)
            {
                // The condition text boxes are not read back here; they only show names set by
                // InitRule or the dialog callbacks. IsChecked.Value would throw if a box were in
                // the indeterminate (null) state.
                currentSelRule.ErrorMessages.SetValue(this.controlMessage.Text, "");
                currentSelRule.JoinParallel = controlCkJoinParallel.IsChecked.Value;
                currentSelRule.WaitParallel = controlCkWaitParallel.IsChecked.Value;
                currentSelRule.CancelParallel = controlCkCancelParallel.IsChecked.Value;
                currentSelRule.CacheControl = controlCkCacheControl.IsChecked.Value;
                currentSelRule.Force = controlCkSend.IsChecked.Value;

                // Both sub-controls save to the collections InitRule assigned to them, so they
                // must still hold the current rule's data at this point.
                controlPredefined.Save();
                controljump.Save();
            }
            return isSuccess;
        }

        #region 重要写法

        /// <summary>
        /// 控件保存方法
        /// </summary>       
        public override bool Save()
        {
            bool rusult = true;
            // The result is always true; only the rule currently shown is written back, since
            // earlier rules were saved when the selection left them.
            SaveCurrent();
            return rusult;
        }
        #endregion

        #region UI事件

        /// <summary>
        /// 添加规则
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AdvanceRule rule = new AdvanceRule();
            // If GetNumberInt yields 1 and 3 for the existing names, the maximum is 3 and the new
            // rule becomes "流转规则4" with ID "advanceRule4".
            string sIndex = GetCodeNewID();
            rule.Name = "流转规则" + sIndex;
            rule.ID = "advanceRule" + sIndex;

            // The rule goes into the list before its combo item is created, keeping list and combo
            // indexes in step.
            ReceiveRuleLst.Add(rule);

            ComboBoxItem comboxItem = new ComboBoxItem();
            comboxItem.Content = rule.Name;

            //绑定内容
            comboxItem.DataContext = rule;


            this.comRules.Items.Add(comboxItem);

            //设置下拉框的控件
            this.comRules.SelectedItem = comboxItem;
        }

        /// <summary>
        /// 得到新的ID号
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {

            // One slot per rule, in list order; an empty list leaves nums empty and the suffix
            // becomes "1".
            int[] nums = new int[this.ReceiveRuleLst.Count];
            string sReturn = string.Empty;
            for (int i = 0; i < this.ReceiveRuleLst.Count; i++)
            {
                Rule item = this.ReceiveRuleLst[i];
                item.Name.Length.ToString ();
                string s = item.Name;
                nums[i] = Sylib.GetNumberInt(s);
            }

            //如果nums的个数[等于0]，那么可以直接返回1，否则取最大值加1返回
            if (nums.Count() <= 0)
                sReturn = "1";
            else
            {
                int nMax;
                // Taking the maximum plus one gives a suffix above every number found, even when
                // earlier rules were deleted and left gaps.
                nMax = nums.Max();
                sReturn = (nMax + 1).ToString();
            }
            return sReturn;

        }

        /// <summary>
        /// 删除规则
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem delComboBoxItem = null;
            // Picks the item to select after the deletion: the next one if it exists, else the
            // previous one. With three rules and index 2 selected, indexAdd 3 is not below Count
            // 3, so item 1 is chosen; with one rule at index 0, indexSub is -1 and nothing is
            // chosen.
            int indexSub = this.comRules.SelectedIndex - 1;
            int indexAdd = this.comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > indexAdd)
            {
                delComboBoxItem = this.comRules.Items[indexAdd] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= indexSub && indexSub != -1)
            {
                delComboBoxItem = this.comRules.Items[indexSub] as ComboBoxItem;
            }

            ComboBoxItem item = this.comRules.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                // DellErrorInfo runs before the rule and its item are removed, so SelectedIndex
                // and ReceiveRuleLst.Count still describe the list before deletion.
                AdvanceRule rule = item.DataContext as AdvanceRule;

                //删除是否存在对应的错误信息
                DellErrorInfo(rule, this.comRules.SelectedIndex);

                //从集合中删除元素
                ReceiveRuleLst.Remove(rule);

                //从ComboBoxItem集合中删除控件
                this.comRules.Items.Remove(item);
            }

            //选择要修改的模型
            if (delComboBoxItem != null)
            {
                // Setting SelectedItem raises the selection change that loads the chosen neighbour
                // into the controls.
                this.comRules.SelectedItem = delComboBoxItem;
            }
        }

        /// <summary>
        /// 删除的问题的错误信息
        /// </summary>
        /// <param name="delRule"></param>
        /// <param name="DelRuleIndex"></param>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
                return;
            //得到要删除的模型的错误消息！
            List<ValidationResult> delValidationResult = ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (delValidationResult != null)
            {
                foreach (ValidationResult result in delValidationResult)
                {
                    ErrorsResults.Results.Remove(result);
                }

            }

            // Later rules move down one index after the removal, so their result keys are renamed.
            // With paths P[0] to P[2] and index 0 deleted, i runs 1 and 2: "P[1]" becomes "P[0]",
            // then "P[2]" becomes "P[1]".
            int upBeginIndex = DelRuleIndex + 1;
            string modulePath = ReceiveRuleLst.ObjectPath;

            //循环向上
            for (int i = upBeginIndex; i <= ReceiveRuleLst.Count; i++)
            {
                int ji = i - 1;
                string downValue = modulePath + "[" + i.ToString() + "]";
                string upValue = modulePath + "[" + ji.ToString() + "]";
                List<ValidationResult> upValidationResult = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (upValidationResult != null)
                {
                    foreach (ValidationResult result in upValidationResult)
                    {
                        result.ValidationUri.Key = result.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }
        }

        /// <summary>
        /// 下拉框加载数据
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is only possible while a rule is selected.
            this.btnDel.IsEnabled = this.comRules.SelectedItem == null ? false : true;

            // currentSelRule still refers to the rule being left, so the controls are saved into
            // it before InitDispaly clears them.
            if (isSaveCurrent)
            {
                SaveCurrent();
            }
            isSaveCurrent = true;
            //初始化UI
            if (this.comRules.SelectedItem != null)
            {
                // With no selection the controls are cleared and disabled, so nothing can be
                // edited without a rule.
                this.InitDispaly(true, true);
            }
            else
            {
                this.InitDispaly(false, true);
            }

            //数据绑定            
            comitem = this.comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                // currentSelRule stays as the previous rule when the item's DataContext is not an
                // AdvanceRule; the controls are cleared in that case.
                currentSelRule = comitem.DataContext as AdvanceRule;
                if (currentSelRule != null)
                {
                    InitRule();


                    //验证当前界面
                    ValidaSelectRule();
                }
            }
        }

        /// <summary>
        /// 条件编辑的窗口
        /// </summary>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is opened modelessly with the rule's Condition object; its result arrives
            // through DoBackCondition, which only refreshes the shown name.
            if (currentSelRule == null)
                return;
            DlgEasyExpress dialog = new DlgEasyExpress();
            dialog.DoBackCondition+=new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialog.SrcCondition = currentSelRule.Condition;
            //窗口显示
            dialog.Show();
        }

        /// <summary>
        /// 条件确定事件
        /// </summary>
        private void dialg_DoBackCondition(Condition condition)
        {
            // The callback changes only the text box; SaveCurrent does not read this text back.
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;

        }

        /// <summary>
        /// 条件编辑的窗口
        /// </summary>
        private void btnControlForwardCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            // Same flow as btnCondition_Click, but for the rule's AdvanceCondition, with the name
            // shown in txtForwardCondition.
            DlgEasyExpress dialog = new DlgEasyExpress();
            dialog.DoBackCondition += new DlgEasyExpress.DoThingCallBack( dialg_DoBackForwardCondition);
            dialog.SrcCondition = currentSelRule.AdvanceCondition;
            //窗口显示
            dialog.Show();
        }

        /// <summary>
        /// 条件确定事件
        /// </summary>
        private void dialg_DoBackForwardCondition(Condition condition)
        {
            this.txtForwardCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        

        /// <summary>
        /// 编辑消息
        /// </summary>
        private void btnControlMessage_Click(object sender, RoutedEventArgs e)
        {
            //创建语言设置窗口
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            // The dialog gets the rule's message values and the controlMessage text box, so
            // currentSelRule must be set before this button is used.
            dialog.SrcExpressionLst = currentSelRule.ErrorMessages.Values;
            dialog.IsVisbleExpress = true;
            dialog.TextBoxObject = this.controlMessage;
            //窗口显示
            dialog.Show();
        }
        #endregion

        /// <summary>
        /// 得到控件和数据校验相关的数组集合
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Returns null when no rule is selected; ValidaSelectRule only calls it after a rule
            // has been loaded.
            if (currentSelRule == null)
                return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            //条件
            string key = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.txtCondition);            
            //跳转条件
            key = currentSelRule.AdvanceCondition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.txtForwardCondition);
            //消息
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ErrorMessages";
            dic.Add(key, this.controlMessage);
            //JoinParallel
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "JoinParallel";
            dic.Add(key, this.controlCkJoinParallel);
            //WaitParallel
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "WaitParallel";
            dic.Add(key, this.controlCkWaitParallel);
            //CacheControl
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "CacheControl";
            dic.Add(key, this.controlCkCacheControl);
            //TempRole
            key = currentSelRule.Predefined.ObjectPath;
            dic.Add(key, this.controlPredefined.dgNode);            
            return dic;
        }

        /// <summary>
        /// 即时检测
        /// </summary>
        private void controlCkJoinParallel_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the parallel options consistent: checking Join also checks Wait and unchecks
            // Cancel.
            CheckBox checkBox = (CheckBox)sender;
            bool isCheck = checkBox.IsChecked.Value;
            if (isCheck)
            {
                this.controlCkWaitParallel.IsChecked = true;
                if (this.controlCkCancelParallel.IsChecked.Value)
                {
                    controlCkCancelParallel.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 即时检测
        /// </summary>
        private void controlCkWaitParallel_Click(object sender, RoutedEventArgs e)
        {
            // Checking Wait unchecks Cancel; unchecking Wait also unchecks Join, since Join needs
            // Wait.
            CheckBox checkBox = (CheckBox)sender;
            bool isCheck = checkBox.IsChecked.Value;
            if (isCheck)
            {
                if (this.controlCkCancelParallel.IsChecked.Value)
                {
                    controlCkCancelParallel.IsChecked = false;
                }
            }
            else
            {
                if (this.controlCkJoinParallel.IsChecked.Value)
                {
                    controlCkJoinParallel.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 即时检测
        /// </summary>
        private void controlCkCancelParallel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel rules out both Wait and Join, so checking it unchecks both; unchecking it
            // changes nothing else.
            CheckBox checkBox = (CheckBox)sender;
            bool isCheck = checkBox.IsChecked.Value;
            if (isCheck)
            {
                if (this.controlCkWaitParallel.IsChecked.Value)
                {
                    controlCkWaitParallel.IsChecked = false; 
                }
                if (this.controlCkJoinParallel.IsChecked.Value)
                {
                    controlCkJoinParallel.IsChecked = false;
                }
            }
        }

    }
}
