/*
 * A WPF tab page for editing a list of notice rules. A combo box shows one item per rule in
 * ReceiveRuleLst. Changing the selection first writes the controls back into the old rule
 * (SaveCurrent), then fills the controls from the new rule (InitRule), then marks validation
 * errors. The fields currentSelRule, isSaveCurrent and comitem are shared across these handlers.
 * ReceiveRuleLst, ErrorsResults and IsProcessNoticeWhen must be set before the Loaded event.
 * Adding and deleting rules keep the list and the combo items in the same order. Deleting also
 * drops the removed rule's errors and renumbers the indexed error paths of the rules after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VALRELIO.Workflow.Activity.Entity;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Manager;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Serilizer;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Designer.Util;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleNotice : MyTabBasePage
    {
        /// <summary>
        /// The rule shown in the controls. It is null while nothing is selected, and then InitRule,
        /// SaveCurrent and both validation dictionaries do nothing.
        /// </summary>
        private VALRELIO.Workflow.Process.Rules.NoticeRule currentSelRule = null;
        /// <summary>
        /// Rules being edited. Combo items are built from this list in the same order, and
        /// btnDel_Click and DellErrorInfo rely on combo index equalling list index.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Validation results used to mark the tab, the controls and the combo items. They are
        /// edited in place when a rule is deleted.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// Chooses the When panel and token set. When true, the tokens are finish, abort and
        /// paused; when false, they are the node-level advance, back and abort.
        /// </summary>
        public bool IsProcessNoticeWhen { get; set; }
        /// <summary>
        /// When false, the next SelectionChanged skips SaveCurrent. Loaded clears it before
        /// LoadData selects the first rule, and SelectionChanged sets it back to true.
        /// </summary>
        private bool isSaveCurrent=true;

        /// <summary>
        /// Last selected combo item. A later Loaded event reselects it instead of rebuilding the
        /// list.
        /// </summary>
        private ComboBoxItem comitem;

        private List<ComboBoxData> listTipsMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "5*8", Value = "5*8" },
             new ComboBoxData() { Name = "7*24", Value = "7*24" }

         };

        /// <summary>
        /// Values match the Priority.Value codes that InitRule and SaveCurrent map to cbPrior
        /// indices 0, 1 and 2.
        /// </summary>
        private List<ComboBoxData> listPriority = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = " ", Value = "0" },
             new ComboBoxData() { Name = "高", Value = "1" },
             new ComboBoxData() { Name = "低", Value = "-1" }

         };

        /// <summary>
        /// Values match tokens stored in NoticeRule.When.
        /// </summary>
        private List<ComboBoxData> listWhen = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "任务完成", Value = "finish" },
             new ComboBoxData() { Name = "任务中止", Value = "abort" }

         };
        private List<ComboBoxData> listCreateTask = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "不创建任务", Value = "false" },
             new ComboBoxData() { Name = "创建任务", Value = "true" }

         };

        private List<ComboBoxData> listSelectMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "单人处理", Value = "single" },
             new ComboBoxData() { Name = "多人处理", Value = "multi" }

         };

        private List<ComboBoxData> listExecuteMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "抢占", Value = "preempt" },
             new ComboBoxData() { Name = "并行", Value = "paralle" },
             new ComboBoxData() { Name = "顺序", Value = "serial" }


         };

        private List<ComboBoxData> listPreemptMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "打开时", Value = "open" } ,
             new ComboBoxData() { Name = "执行时", Value = "execute" }
         };

        private List<ComboBoxData> listAllocMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "共同分配", Value = "together" },
             new ComboBoxData() { Name = "独立分配", Value = "alone" }

         };
        private List<ComboBoxData> listOpenAction = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "标准", Value = "standard" },
             new ComboBoxData() { Name = "自动流转", Value = "advance" },
             new ComboBoxData() { Name = "自动完成", Value = "finish" }

         };
        private List<ComboBoxData> listFinishMode = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "全部完成", Value = "all" },
             new ComboBoxData() { Name = "设置完成率", Value = "select" }

         };
        private List<ComboBoxData> listImportant = new List<ComboBoxData>()
        {
             new ComboBoxData() { Name = "重要", Value = "2" },
             new ComboBoxData() { Name = "普通", Value = "1" },
             new ComboBoxData() { Name = "不重要", Value = "0" }


         };

       

        /// <summary>
        /// Data loading waits for Loaded, so properties set after construction still take effect.
        /// </summary>
        public TabRuleNotice()
        {
            InitializeComponent();
           
            // The same handler runs on every Loaded event; comitem tells a first load from a later
            // one.
            this.Loaded += new RoutedEventHandler(ControlUserTaskRuleExecution_Loaded);
        }

        /// <summary>
        /// 验证选择的Rules
        /// </summary>
        public void ValidaSelectRule()
        {
            // Without results there is nothing to mark.
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
            {

                return;
            }
            // Tab-level markers come first, then element markers, both keyed by object paths of
            // currentSelRule.
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());

            // The handler grid and the operate control mark their own contents from the same
            // results.
            this.controlGridHandler.ErrorsResults = ErrorsResults;
            this.controlGridHandler.ValidaUI();

            this.ControlOperate.ErrorsResults = ErrorsResults;
            this.ControlOperate.ValidaUI();

        }

        public  void ValidaUI()
        {

            if (this.ErrorsResults != null)
            {
                var temp = this.ErrorsResults.Results; 
            }
        }


        //初始化显示界面
        private void InitDispaly(bool isEnable,bool isClear)
        {
            // Every editing control is enabled or disabled together, so no rule can be edited
            // while none is selected.
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;
            this.controlTopics.IsEnabled = isEnable;
            this.btnTopics.IsEnabled = isEnable;
            this.controlContent.IsEnabled = isEnable;
            this.btnContent.IsEnabled = isEnable;

            this.cbPrior.IsEnabled = isEnable;
            this.ckAbort.IsEnabled = isEnable;
            this.controlUI.IsEnabled = isEnable;
            this.ckComplete.IsEnabled = isEnable;

            this.ckPause.IsEnabled = isEnable;

            this.ckAbortNode.IsEnabled = isEnable;

            this.ckAdvanceNode.IsEnabled = isEnable;

            this.ckBackNode.IsEnabled = isEnable;

            this.controlGridTaskAttribute.IsEnabled = isEnable;

            this.tbControl.IsEnabled = isEnable;

            this.btnTipsMode.IsEnabled = isEnable;

            this.controlGridHandler.IsEnabled = isEnable;

            this.ControlOperate.IsEnabled = isEnable;
            // Clearing stops one rule's values from lingering into the next. The TextChanged
            // handlers that fire during clearing do nothing, because SelectionChanged nulls
            // currentSelRule before calling this.
            if (isClear)
            {

                this.txtCondition.Text = "";
                this.controlTopics.Text = "";
                this.controlContent.Text = "";
                this.cbPrior.SelectedItem = null;
                this.txtPriorExpress.Tag = null;
                this.txtPriorExpress.Text = "";
                this.ckAbort.IsChecked = false;
                this.controlUI.ReceiveUI = null;
                this.ckComplete.IsChecked = false;
                this.ckPause.IsChecked = false;

                this.ckAbortNode.IsChecked = false;
                this.ckAdvanceNode.IsChecked = false;
                this.ckBackNode.IsChecked = false;
                this.controlGridTaskAttribute.AttributeGrid.ItemsSource = null;
                this.controlGridHandler.OrgGrid.ItemsSource = null;
                this.ControlOperate.SrcOperatelst = null;
            }
        }
        /// <summary>
        /// Handles Loaded: picks the When panel, disables the controls and fills the combo box.
        /// </summary>
        private void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            // On a repeated load, returning here skips LoadData, so items and the unsaved edits in
            // the current rule are kept.
            if (this.comitem != null)
            {
                this.comRules.SelectedItem = comitem;
                return;
            }
            this.isSaveCurrent = false;
            // Only one When panel is visible, matching the tokens InitRule and SaveCurrent use.
            if (IsProcessNoticeWhen)
            {
                this.pnlNoticeWhenProcess.Visibility = Visibility.Visible;
                this.pnlNoticeWhenNode.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pnlNoticeWhenProcess.Visibility = Visibility.Collapsed;
                this.pnlNoticeWhenNode.Visibility = Visibility.Visible;
            }
            // Controls stay disabled until a selection exists; the selection made by LoadData
            // enables them.
            InitDispaly(false,false);

            LoadData();

            ValidaUI();



        }


        private void LoadData()
        {
            
            // With no list the combo stays empty and the controls stay disabled.
            if (ReceiveRuleLst == null)
            {
                return;
            }

            this.comRules.Items.Clear();

            // An empty list gets one new rule through btnAdd_Click, which adds and selects it, so
            // a loaded page always has a rule to edit.
            if (ReceiveRuleLst.Count <= 0)
            {
                this.btnAdd_Click(null, null);

                return;
            }
            ComboBoxItem comboxItem = null;

            foreach (Rule item in ReceiveRuleLst)
            {
                // The rule is kept in DataContext, which SelectionChanged and btnDel_Click read
                // back.
                comboxItem = new ComboBoxItem();
                comboxItem.Content = item.Name;
                comboxItem.DataContext = item;
                //设置验证的样式
                ValidationTool.ValidadRuleComboxItem(comboxItem, this.ErrorsResults, item.ObjectPath);

                this.comRules.Items.Add(comboxItem);

            }
            // Selecting index 0 raises SelectionChanged, which loads that rule; the save is
            // skipped because isSaveCurrent is false.
            this.comRules.SelectedIndex = 0;
        }


        // 具体 Rule 的配置值
        private void InitRule()
        {


            // Fills the controls from currentSelRule. Checkboxes are only ever set to true here,
            // so this depends on InitDispaly(true, true) having cleared them first.
            if (currentSelRule != null)
            {



                // Only the condition's name is shown; the condition itself is edited through
                // btnCondition_Click.
                this.txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;


                // Null or empty text is shown as an empty box.
                this.controlTopics.Text = String.IsNullOrEmpty(currentSelRule.Topics.GetValue("")) ? "" : currentSelRule.Topics.GetValue("");

                this.controlContent.Text = String.IsNullOrEmpty(currentSelRule.Content.GetValue("")) ? "" : currentSelRule.Content.GetValue("");



                // A null When is stored back as "". Splitting it yields one empty token that
                // matches no checkbox.
                if (currentSelRule.When == null)
                {
                    currentSelRule.When = "";
                }
                // Example: "finish;abort" checks ckComplete and ckAbort. Tokens that belong to the
                // other panel's set are ignored.
                var whenlst = currentSelRule.When.Split(';');
                if (IsProcessNoticeWhen)
                {
                    foreach (string item in whenlst)
                    {
                        if (item == "finish")
                        {
                            this.ckComplete.IsChecked = true;
                        }
                        if (item == "abort")
                        {
                            this.ckAbort.IsChecked = true;
                        }

                        if (item == "paused")
                        {
                            this.ckPause.IsChecked = true;
                        }

                    }
                }
                else
                {
                    foreach (string item in whenlst)
                    {
                        if (item == "advance")
                        {
                            this.ckAdvanceNode.IsChecked = true;
                        }
                        if (item == "back")
                        {
                            this.ckBackNode.IsChecked = true;
                        }

                        if (item == "abort")
                        {
                            this.ckAbortNode.IsChecked = true;
                        }
                    }
                }

                this.controlUI.ReceiveUI = currentSelRule.UI;


                //优先级


                switch (currentSelRule.Priority.Value ?? "")
                {
                    case "1":
                        this.cbPrior.SelectedIndex = 1;
                        break;
                    case "-1":
                        this.cbPrior.SelectedIndex = 2;
                        break;
                    default:
                        if (string.IsNullOrEmpty(currentSelRule.Priority.Value))
                        {
                            this.cbPrior.SelectedIndex = 0;
                        }
                        else
                        {
                            this.txtPriorExpress.Text = string.IsNullOrEmpty(currentSelRule.Priority.Name) ? "" : currentSelRule.Priority.Name;
                            this.txtPriorExpress.Tag = currentSelRule.Priority.Value;
                            this.cbPrior.SelectedIndex = 3;
                        }
                        break;



                }

                // The child controls receive the rule's own collections; their Save calls in
                // SaveCurrent write edits back.
                this.controlGridTaskAttribute.SrcData = currentSelRule.TaskAttributes;

                this.controlGridHandler.InitData(currentSelRule.Executors, currentSelRule.ExecutorRanges);

                this.ControlOperate.SrcOperatelst = currentSelRule.Operates;



            }


        }

        /// <summary>
        /// Inverse of InitRule: copies the controls into currentSelRule. It does nothing without a
        /// selection.
        /// </summary>
        private bool SaveCurrent()
        {



            bool isResult = true;
            if (currentSelRule != null)
            {


                // Topics and Content are also written on each keystroke by the TextChanged
                // handlers; writing again here keeps a save complete on its own.
                currentSelRule.Topics.SetValue(controlTopics.Text);

                currentSelRule.Content.SetValue(controlContent.Text);




                // Tokens are appended in a fixed order and the trailing separator is trimmed.
                // Example: complete only gives "finish;", stored as "finish"; complete plus pause
                // gives "finish;paused"; nothing checked gives "".
                string when = "";
                if (IsProcessNoticeWhen)
                {
                    if (this.ckComplete.IsChecked == true)
                    {
                        when = when + "finish;";
                    }
                    if (this.ckAbort.IsChecked == true)
                    {
                        when = when + "abort;";
                    }

                    if (this.ckPause.IsChecked == true)
                    {
                        when = when + "paused";
                    }

                    when = when.TrimEnd(';');
                }
                else
                {
                    if (this.ckAdvanceNode.IsChecked == true)
                    {
                        when = when + "advance;";
                    }

                    if (this.ckBackNode.IsChecked == true)
                    {
                        when = when + "back;";
                    }

                    if (this.ckAbortNode.IsChecked == true)
                    {
                        when = when + "abort";
                    }

                    when = when.TrimEnd(';');
                }

                currentSelRule.When = when;


                //  优先级Priority

                switch (this.cbPrior.SelectedIndex)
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
                        currentSelRule.Priority.Name = string.IsNullOrEmpty(txtPriorExpress.Text) ? null : this.txtPriorExpress.Text;
                        currentSelRule.Priority.Value = this.txtPriorExpress.Tag == null ? null : this.txtPriorExpress.Tag.ToString();
                        break;

                }


                // Each child control writes its grid or list back into the rule's collections.
                this.controlGridTaskAttribute.Save();

                this.controlGridHandler.Save();

                this.ControlOperate.Save();



            }
            // Every path shown returns true.
            return isResult;

        }


        /// <summary>
        /// Saves only the selected rule; the others were saved when the selection moved away from
        /// them.
        /// </summary>
        public override bool Save()
        {
            return SaveCurrent();
        }

      

       
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            // With no selection there is no condition to edit.
            if (currentSelRule == null)
            {
                return;
            }
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);

            // The dialog gets the rule's Condition object; the callback only refreshes the
            // displayed name.
            dialg.SrcCondition = currentSelRule.Condition;

            dialg.Show();

        }

        private void dialg_DoBackCondition(Condition condition)
        {
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {

            // The dialog receives the rule's value list and the text box to update.
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();

            dialg.SrcExpressionLst = currentSelRule.Topics.Values;

            dialg.TextBoxObject = this.controlTopics;
            dialg.IsVisbleExpress = true;

            dialg.Show();
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();

            dialg.SrcExpressionLst = currentSelRule.Content.Values;

            dialg.TextBoxObject = this.controlContent;

            dialg.IsVisbleExpress = true;

            dialg.Show();

        }

        /// <summary>
        /// Keeps the rule's topic text in step with every edit. The null check covers changes made
        /// while the controls are being cleared.
        /// </summary>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            currentSelRule.Topics.SetValue(controlTopics.Text);

        }

        /// <summary>
        /// Same syncing for the content text.
        /// </summary>
        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            currentSelRule.Content.SetValue(controlContent.Text);

        }

        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {


            // The dialog gets the rule's Priority; the callback below puts the chosen expression
            // into the text box.
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
         
            dialog.ExpressionKeyValue = currentSelRule.Priority;
         
            dialog.DoBackExpression +=new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();

        }

     

        /// <summary>
        /// Stores the expression value in Tag and its name in the text, then selects index 3 so
        /// SaveCurrent copies both into Priority. A null value becomes "".
        /// </summary>
        private void dialog_DoBackExpression(VALRELIO.Workflow.Process.Common.Expression expression)
        {
            this.txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            this.txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;

            this.cbPrior.SelectedIndex = 3;

        }

        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the rule's Tips object.
            DlgTipsMode dialg = new DlgTipsMode();

            dialg.SrcTips = currentSelRule.Tips;

            dialg.Show();

        }

        #region Rule 验证

        //验证 TabItem
        private Dictionary<string, object> GetDicValidaTab()
        { if (currentSelRule == null)
            {
                // Without a selection there are no paths; ValidationTool gets null.
                return null;
            }
            Dictionary<string, object> dicValidaTab = new Dictionary<string, object>();
            // Path is the rule's ObjectPath plus separator plus the ExecutorRanges property name.
            // An error on that path marks the handler tab item.
            string path;
            //受理人员
            path = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + PropertyNameHelper<VALRELIO.Workflow.Process.Rules.NoticeRule>.GetPropertyName(r => r.ExecutorRanges);
            dicValidaTab.Add(path, this.tiHandler);


            return dicValidaTab;
        }

        //验证的前台UI
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Maps error paths to the controls that show them: condition value to txtCondition,
            // topics to controlTopics, and the ExecutorRanges path to the handler org grid.
            if (currentSelRule == null)
            {
                return null;
            }

            Dictionary<string, object> dicValidaUI = new Dictionary<string, object>();
            string path;
            //条件
            path = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + PropertyNameHelper<Expression>.GetPropertyName(r => r.Value);
            dicValidaUI.Add(path, this.txtCondition);

            //推送主题
            path = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + PropertyNameHelper<NoticeRule>.GetPropertyName(r => r.Topics);
            dicValidaUI.Add(path, this.controlTopics);


            //只处理人
            path = currentSelRule.ExecutorRanges.ObjectPath;
            dicValidaUI.Add(path, this.controlGridHandler.OrgGrid);


            return dicValidaUI;
        }


        #endregion

        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Delete is enabled only while an item is selected.
            this.btnDel.IsEnabled = this.comRules.SelectedItem == null ? false : true;

            // currentSelRule still refers to the previously shown rule here; it is reset only
            // afterwards. Saving first is what keeps edits when switching rules.
            if (isSaveCurrent)
            {
                SaveCurrent();
            }
            isSaveCurrent = true;
            // Nulled before the controls are cleared, so the TextChanged handlers cannot write
            // blank text into the old rule.
            currentSelRule = null;


            if (this.comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }
            // Remembered so a later Loaded can restore this selection.
            comitem = this.comRules.SelectedItem as ComboBoxItem;

            if (comitem != null)
            {
                // An item whose DataContext is not a NoticeRule leaves the controls cleared and
                // enabled but unbound.
                currentSelRule = comitem.DataContext as NoticeRule;
                //初始化GRID

                if (currentSelRule != null)
                {
                    InitRule();

                    //验证信息
                    this.ValidaSelectRule();
                }


            }


        }

        /// <summary>
        /// Creates a rule with a numbered name and ID, appends it to both the list and the combo
        /// box, and selects it.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            NoticeRule rule = new NoticeRule();

            // Example: rules whose names yield 1 and 3 give suffix "4"; an empty list gives "1".
            string strCode = GetCodeNewID();

            rule.Name = "提醒规则" + strCode;
            rule.ID = "noticeRule" + strCode;

            // Appending to both collections at the end keeps list and combo indices aligned.
            ReceiveRuleLst.Add(rule);

            ComboBoxItem newComItem = new ComboBoxItem();

            newComItem.Content = rule.Name;

            newComItem.DataContext = rule;

            this.comRules.Items.Add(newComItem);

            // Selecting the new item raises SelectionChanged, which saves the previous rule and
            // loads this one.
            this.comRules.SelectedItem = newComItem;




        }

        /// <summary>
        /// 取很大编码的，不在出现的字符
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {

            // One number per existing rule, from GetNumberInt applied to its name; the new code is
            // the largest plus one.
            int[] numberLst = new int[ReceiveRuleLst.Count];


            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {

                Rule rule = ReceiveRuleLst[i];


                //取最后是数字
                numberLst[i] = VALRELIO.Workflow.Designer.Util.Sylib.GetNumberInt(rule.Name);

            }

            string createCode;

            // An empty list has no maximum, so the code starts at "1".
            if (numberLst.Count() <= 0)
            {
                createCode = "1";
            }
            else
            {
                createCode = (numberLst.Max() + 1).ToString();
            }



            return createCode;

        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {


            ComboBoxItem newComItemSel = null;

            // Both indices are taken before removal. The item to select afterwards is the next one
            // if it exists, otherwise the previous one. Example: with three rules, deleting index
            // 2 selects item 1. Deleting the only rule selects nothing.
            int preIndex = this.comRules.SelectedIndex - 1;
            int nextIndex = this.comRules.SelectedIndex + 1;

            if (ReceiveRuleLst.Count > nextIndex)
            {
                // Item references remain valid after the removal, so this can still be selected
                // once the indices shift.
                newComItemSel = this.comRules.Items[nextIndex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= preIndex && preIndex != -1)
            {
                newComItemSel = this.comRules.Items[preIndex] as ComboBoxItem;

            }



            //删除  ReceiveRuleLst的集合项
            ComboBoxItem newComItem = this.comRules.SelectedItem as ComboBoxItem;
            // Errors are cleaned and renumbered while the deleted rule is still in ReceiveRuleLst,
            // since DellErrorInfo counts it.
            if (newComItem != null)
            {
                NoticeRule delRule = newComItem.DataContext as NoticeRule;


                //删除错误集合信息
                DellErrorInfo(delRule, this.comRules.SelectedIndex);


                ReceiveRuleLst.Remove(delRule);
                this.comRules.Items.Remove(newComItem);

            }



            //设置当前选中项


            if (newComItemSel != null)
            {
                // Selecting the surviving neighbour loads it through SelectionChanged.
                this.comRules.SelectedItem = newComItemSel;

            }





        }

        //删除错误提示信息
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
           
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null || this.ErrorsResults.Results.Count < 0)
            {
                return;
            }
            // Drops every result whose key contains the deleted rule's ObjectPath as a substring.
            var removeResultItems = this.ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (removeResultItems != null)
            {
                foreach (var myItem in removeResultItems)
                {
                    this.ErrorsResults.Results.Remove(myItem);
                }

            }

            //重新修正错误提示的路径
            int militemIndex = DelRuleIndex + 1;

            // Each later rule's index in error keys moves down by one. Example: deleting index 1
            // turns keys with "P[2]" into "P[1]", then "P[3]" into "P[2]".
            string tempPath = ReceiveRuleLst.ObjectPath;

            // Ascending order shifts each key once. Descending order would move "P[3]" to "P[2]"
            // and then on to "P[1]".
            for (int i = militemIndex; i <= ReceiveRuleLst.Count; i++)
            {

                int upIndex = i - 1;
                string downValue = tempPath + "[" + i.ToString() + "]";
                string upValue = tempPath + "[" + upIndex.ToString() + "]";

                var upResultItems = this.ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();



                if (upResultItems != null)
                {
                    foreach (var myItem in upResultItems)
                    {
                        myItem.ValidationUri.Key = myItem.ValidationUri.Key.Replace(downValue, upValue);
                    }

                }




            }


        }

        /// <summary>
        /// Clicking the expression box picks priority index 3, so SaveCurrent stores the expression
        /// rather than a fixed level.
        /// </summary>
        private void txtPriorExpress_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.cbPrior.SelectedIndex = 3;
        }




    }
}
