/*
 * Edits the start rules of a human activity on a designer tab page. A combo box lists the rules,
 * and selecting one loads its condition, topics, content, priority, urgers, task attributes,
 * predefined units and calendar into the editor controls. currentSelRule tracks the rule shown in
 * the controls, and its edits are written back by SaveCurrent when the selection moves away or
 * Save is called. Adding a rule creates a StartRule with the next number. Deleting one removes the
 * rule and its validation results and renumbers the indexes in the keys of later results. Entries
 * in ErrorsResults are matched to controls and tabs through dictionaries keyed by object path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using System.Windows;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleStart : MyTabBasePage
    {
        /// <summary>
        /// Rules are added to and removed from this list directly, so the owner of the list sees
        /// every edit; if it is null when the page loads, LoadData leaves the combo box untouched.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Validation results keyed by object path; they mark combo items, controls and tabs, and
        /// DellErrorInfo edits their keys in place.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// The rule whose values the controls show; null while nothing is selected, which the
        /// TextChanged handlers rely on to skip writing.
        /// </summary>
        private StartRule currentSelRule = null;
        /// <summary>
        /// Last selected combo item, kept so a later Loaded event reselects it instead of
        /// rebuilding the list.
        /// </summary>
        private ComboBoxItem comitem = null;
        //判断当前显示的界面是否需要保存数据
        private Boolean isSaveCurrent = true;
        /// <summary>
        /// The order blank, high ("1"), low ("-1") matches the SelectedIndex cases 0 to 2 in
        /// InitRule and SaveCurrent.
        /// </summary>
        List<ComboBoxData> listPriority = new List<ComboBoxData> { new ComboBoxData { Name = " ", Value = "0" }, new ComboBoxData { Name = "高", Value = "1" }, new ComboBoxData { Name = "低", Value = "-1" } };
        List<ComboBoxData> listTipsMode = new List<ComboBoxData> { new ComboBoxData { Name = "5*8", Value = "5*8" }, new ComboBoxData { Name = "7*24", Value = "7*24" } };
        public TabRuleStart()
        {
            InitializeComponent();
            // Loading is left to the Loaded handler, so ReceiveRuleLst and ErrorsResults can be
            // assigned after construction.
            this.Loaded += new RoutedEventHandler(ControlRuleStart_Loaded);
           
        }

        #region ......用于验证效验......

        /// <summary>
        /// 对选中的规则单独进行效验
        /// </summary>
        public void ValidaSelectRule()
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null) { return; }
            //处理元素
            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
            //处理TAB界面集
            ValidationTool.ValidaUITab(this.ErrorsResults, GetDicValidaTab());

            // The attribute grid gets the same results object so it can mark its own entries.
            controlGridTaskAttribute.ErrorsResults = ErrorsResults;
        }

        /// <summary>
        /// 对所有界面验证
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults == null) { return; }
            if (this.ErrorsResults.Results == null) { return; }
        }
       
        #endregion
       
        private void ControlRuleStart_Loaded(object sender, RoutedEventArgs e)
        {
            // Reselecting the remembered item keeps the rules and combo items already built
            // instead of reloading them.
            if (comitem != null)
            {
                comRules.SelectedItem = comitem;
            }
            else
            {
                // The first selection made by LoadData must not save, since no rule is loaded yet;
                // comRules_SelectionChanged sets the flag back to true.
                isSaveCurrent = false;
                InitDispaly(false, false);//初始化界面
                LoadData();
                ValidaUI();
            }
        }
        //界面初始化列表
        private void InitDispaly(Boolean isEnable, Boolean isClear)
        {
            txtCondition.IsEnabled = isEnable;
            btnCondition.IsEnabled = isEnable;
            controlTopics.IsEnabled = isEnable;
            btnTopics.IsEnabled = isEnable;
            controlContent.IsEnabled = isEnable;
            btnContent.IsEnabled = isEnable;
            comPriority.IsEnabled = isEnable;
            tbControl.IsEnabled = isEnable;
            controlGridTaskAttribute.IsEnabled = isEnable;
            controlCalendar.IsEnabled = isEnable;
            // currentSelRule is cleared before the text boxes, so the TextChanged handlers raised
            // by clearing find no rule and write no empty values into it.
            if (isClear)
            {
                currentSelRule = null;
                txtCondition.Text = "";
                controlTopics.Text = "";
                comPriority.SelectedItem = null;
                txtPriorExpress.Tag = null;
                txtPriorExpress.Text = "";
                controlContent.Text = "";
                controlGridTaskAttribute.SrcData = null;

                
                dgUrger.ReceiveData = null;
                controlCalendar.SrcCalendar = null;
            }
        }
        //初始化到界面
        private void LoadData()
        {
            if (this.ReceiveRuleLst == null) { return; }
            this.comRules.Items.Clear();

            // An empty list gets one new rule through btnAdd_Click, which also selects it.
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);//初始化一个规则
            }
            else
            {
                foreach (Rule tmpRule in this.ReceiveRuleLst)
                {
                    ComboBoxItem tmpItem = new ComboBoxItem() { Content = tmpRule.Name, DataContext = tmpRule };
                    // Marks the item when ErrorsResults holds results for this rule's ObjectPath.
                    ValidationTool.ValidadRuleComboxItem(tmpItem, ErrorsResults, tmpRule.ObjectPath);
                    this.comRules.Items.Add(tmpItem);
                }
                // Selecting the first item raises comRules_SelectionChanged, which loads that rule
                // into the controls.
                comRules.SelectedIndex = 0;//默认第一项值选中
            }
        }
        //初始显示规则
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                this.txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;
                this.controlTopics.Text = string.IsNullOrEmpty(currentSelRule.Topics.GetValue("")) ? "" : currentSelRule.Topics.GetValue("");
                this.controlContent.Text = string.IsNullOrEmpty(currentSelRule.Content.GetValue("")) ? "" : currentSelRule.Content.GetValue("");
                // Value "1" selects index 1 and "-1" index 2. A null or empty value selects index
                // 0. Any other value is treated as an expression: its name goes to
                // txtPriorExpress, its value to the Tag, and index 3 is selected.
                switch (currentSelRule.Priority.Value)
                {
                    case "1": this.comPriority.SelectedIndex = 1;
                        break;
                    case "-1": this.comPriority.SelectedIndex = 2;
                        break;
                    default:
                        if (string.IsNullOrEmpty(currentSelRule.Priority.Value))
                        {
                            this.comPriority.SelectedIndex = 0;
                        }
                        else
                        {
                            this.txtPriorExpress.Text = string.IsNullOrEmpty(currentSelRule.Priority.Name) ? "" : currentSelRule.Priority.Name;
                            this.txtPriorExpress.Tag = currentSelRule.Priority.Value;
                            this.comPriority.SelectedIndex = 3;
                        }
                        break;
                }
                this.dgUrger.ReceiveData = currentSelRule.Urgers;
                this.controlGridTaskAttribute.SrcData = currentSelRule.PIAttributes;
                this.controlUnitsRef.IsAllNode = true;
                this.controlUnitsRef.SrcUnitsRef = currentSelRule.Predefined;
                this.controlCalendar.SrcCalendar = currentSelRule.Calendar;
            }
            
        }
        //保存当前规则
        private void SaveCurrent()
        {
            if (currentSelRule != null)
            {
                // Topics and content are written again here, though the TextChanged handlers
                // already keep them in step while typing.
                this.currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
                this.currentSelRule.Content.SetValue(this.controlContent.Text, "");
                //优先级
                switch (this.comPriority.SelectedIndex)
                {
                    case 0: 
                        currentSelRule.Priority.Name = null;
                        currentSelRule.Priority.Value = null;
                        break;
                    case 1:
                        currentSelRule.Priority.Name = "高";
                        currentSelRule.Priority.Value = "1";
                        break;
                    case 2: 
                        currentSelRule.Priority.Name = "低";
                        currentSelRule.Priority.Value = "-1";
                        break;
                    case 3:
                        currentSelRule.Priority.Name = string.IsNullOrEmpty(this.txtPriorExpress.Text) ? null : this.txtPriorExpress.Text;
                        currentSelRule.Priority.Value = this.txtPriorExpress.Tag == null ? null : this.txtPriorExpress.Tag.ToString();
                        break;
                       
                }
                // The child controls save their own edits; the grid, units and calendar fields are
                // not read back here.
                this.controlGridTaskAttribute.Save();
                this.controlUnitsRef.Save();
                this.controlCalendar.Save();
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public override Boolean Save()
        {
            // SaveCurrent reports nothing back, so Save returns true in every case.
            SaveCurrent();
            return true;
        }
        ///////////////////事件集///////////////////
        /// <summary>
        /// 切换选择
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDel.IsEnabled = comRules.SelectedItem != null ? true : false;
            // The outgoing rule is saved while currentSelRule still points to it, before
            // InitDispaly clears the controls.
            if (isSaveCurrent)
            {
                SaveCurrent();
            }
            isSaveCurrent = true;
            if (comRules.SelectedItem != null)
            {
                InitDispaly(true, true);//初始化界面
            }
            else
            {
                InitDispaly(false, true);
            }
            // Remembered for the Loaded handler.
            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                currentSelRule = comitem.DataContext as StartRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    // Validation runs after currentSelRule is set, because GetDicValidaUI and
                    // GetDicValidaTab build their keys from it.
                    ValidaSelectRule();
                }
            }
        }
        /// <summary>
        /// 添加规则
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The rule is added to the list and the combo box, then selected, which saves the
            // previous rule and loads this one. If the numbers found are 1 and 3, the new ID is
            // "4" and the rule gets the name prefix plus "4" and the ID "startRule4".
            StartRule tmpRule = new StartRule();
            string tmpId =GetCodeNewID();
            tmpRule.Name = "执行规则" + tmpId;
            tmpRule.ID = "startRule" + tmpId;
            this.ReceiveRuleLst.Add(tmpRule);
            ComboBoxItem it1 = new ComboBoxItem() { Content = tmpRule.Name, DataContext = tmpRule };
            comRules.Items.Add(it1);
            comRules.SelectedItem = it1;
        }
        /// <summary>
        /// 获取最新编码
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {
            // The new number is one more than the largest value Sylib.GetNumberInt gives for the
            // existing names; an empty list yields "1".
            int[] iArr = new int[this.ReceiveRuleLst.Count];
            for (int i = 0; i < this.ReceiveRuleLst.Count; i++)
            {
                int tmp = this.ReceiveRuleLst[i].Name.Length;
                iArr[i] = Sylib.GetNumberInt(this.ReceiveRuleLst[i].Name);
            }
            string codeID;
            if (iArr.Count() <= 0)
            {
                codeID = "1";
            }
            else
            {
                codeID = (iArr.Max() + 1).ToString();
            }
            return codeID;
        }
        /// <summary>
        /// 删除规则
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The item to select after deletion is found before removal, while indexes still
            // match. The next item is chosen if it exists, otherwise the previous one. With 3
            // rules and index 2 selected, index 3 is too large and index 1 is chosen. With 1 rule
            // at index 0, neither exists and nothing is selected.
            ComboBoxItem delitem = null;
            int modifyLine = comRules.SelectedIndex - 1;
            int modifyLine2 = comRules.SelectedIndex + 1;
            if (this.ReceiveRuleLst.Count > modifyLine2)//还能删除一个选中
            {
                delitem = this.comRules.Items[modifyLine2] as ComboBoxItem;
            }
            else if (this.ReceiveRuleLst.Count >= modifyLine && modifyLine != -1)
            {
                delitem = this.comRules.Items[modifyLine] as ComboBoxItem;
            }
            ComboBoxItem delItem2 = comRules.SelectedItem as ComboBoxItem;
            if (delItem2 != null)
            {
                StartRule delRule = delItem2.DataContext as StartRule;
                                                                    //删除原来提示信息
                DellErrorInfo(delRule, comRules.SelectedIndex);//删除、//将下标的小于的向上，大于的向下
                this.ReceiveRuleLst.Remove(delRule);
                this.comRules.Items.Remove(delItem2);
            }
            
           
            if (delitem != null)
            {
                // Selecting the neighbour raises comRules_SelectionChanged, which loads that rule
                // into the controls.
                comRules.SelectedItem = delitem;
            }
        }

       
        /// <summary>
        /// 删除
        /// </summary>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (this.ErrorsResults == null || ErrorsResults.Results == null || this.ErrorsResults.Results.Count < 0) { return; }
            // Every result whose key contains the deleted rule's ObjectPath is dropped.
            List<VALRELIO.Runtime.Validation.ValidationResult> delrules = this.ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (delrules != null)
            {
                foreach (VALRELIO.Runtime.Validation.ValidationResult item in delrules)
                {
                    this.ErrorsResults.Results.Remove(item);
                }
            }
            // Later results are renumbered by replacing "path[i]" with "path[i-1]" in their keys.
            // With the list path P, a deleted index of 1 and a Count of 4, P[2] becomes P[1], then
            // P[3] becomes P[2] and P[4] becomes P[3]. Going upward means a key that was just
            // renamed does not match the next index.
            int upIndex = DelRuleIndex+1;
            string rulePath = this.ReceiveRuleLst.ObjectPath;
            for (int i = upIndex; i <= this.ReceiveRuleLst.Count; i++)
            {
                int preIndex = i -1;
                string downValue = rulePath + "[" + i.ToString() + "]";
                string upValue = rulePath + "[" + preIndex.ToString() + "]"; 
                List<VALRELIO.Runtime.Validation.ValidationResult> uprules = this.ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (uprules != null)
                {
                    foreach (VALRELIO.Runtime.Validation.ValidationResult item in uprules)
                    {
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(downValue,upValue);
                    }
                }
            }
        }
           
            
        
        /// <summary>
        /// Keeps Topics in step as the user types, but only while a rule is selected.
        /// </summary>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule != null)
            {
                this.currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
            }
        }

        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule != null)
            {
                this.currentSelRule.Content.SetValue(this.controlContent.Text, "");
            }
        }

        /// <summary>
        /// The dialog works on currentSelRule.Condition itself; the callback only refreshes the
        /// text shown.
        /// </summary>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule != null)
            {
                DlgEasyExpress childWindow = new DlgEasyExpress();
                childWindow.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
                childWindow.SrcCondition = currentSelRule.Condition;//要转换的参数
                childWindow.Show();
            }
        }
        private void dialg_DoBackCondition(VALRELIO.Workflow.Process.Common.Condition condition)
        {
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// The dialog edits Topics.Values and writes back through controlTopics; the button is
        /// enabled only while a rule is selected, which InitDispaly controls.
        /// </summary>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            dialog.SrcExpressionLst = currentSelRule.Topics.Values;
            dialog.TextBoxObject = this.controlTopics;
            dialog.IsVisbleExpress = true;
            dialog.Show();
        }

        /// <summary>
        /// Same as btnTopics_Click, but for the rule's Content values.
        /// </summary>
        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            dialog.SrcExpressionLst = currentSelRule.Content.Values;
            dialog.TextBoxObject = this.controlContent;
            dialog.IsVisbleExpress = true;
            dialog.Show();
        }

        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            dialog.ExpressionKeyValue = currentSelRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        /// <summary>
        /// The value goes into the Tag and the name into the text. Index 3 is then selected, so
        /// SaveCurrent reads both back as an expression priority.
        /// </summary>
        private void dialog_DoBackExpression(Expression expression)
        {
            this.txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            this.txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            this.comPriority.SelectedIndex = 3;
        }

        /// <summary>
        /// Clicking the expression box switches the priority to expression mode.
        /// </summary>
        private void txtPriorExpress_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.comPriority.SelectedIndex = 3;
        }
        /// <summary>
        /// 根据界面获取对应关系
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaTab()
        {
            // Maps the calendar, attribute and urger object paths to their tab items so
            // ValidationTool.ValidaUITab can mark the tabs. This needs a selected rule, and it is
            // only called after one is set.
            Dictionary<string, object> resultDic = new Dictionary<string, object>();
            string Urlkey = currentSelRule.Calendar.ObjectPath;
            resultDic.Add(Urlkey, this.tbCalendar);

            Urlkey = currentSelRule.PIAttributes.ObjectPath;
            resultDic.Add(Urlkey, this.tbAttribute);

            Urlkey = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Urgers";
            resultDic.Add(Urlkey, this.tbUrger);
            return resultDic;
        }
        /// <summary>
        /// 根据界面获取对应关系
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Returns null when no rule is selected. Otherwise it maps the condition's Value path
            // and the rule's Topics path to their controls.
            Dictionary<string, object> resultDic = new Dictionary<string, object>();
            if (this.currentSelRule == null) { return null; }
            string Urlkey = this.currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            resultDic.Add(Urlkey, this.txtCondition);

            Urlkey = this.currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            resultDic.Add(Urlkey, this.controlTopics);
            return resultDic;
        }
    }
}
