/*
 * Edits the list of execution rules held in ReceiveRuleLst: a combo box lists the rules, and
 * choosing one writes the values shown in the form back into the previously chosen rule, then
 * fills the text boxes, combo boxes and child grid controls from the new one. On Loaded the mode
 * combos get their item sources, and then either the last chosen item is chosen again or the list
 * is loaded, with a first rule added when the list is empty. Validation links object paths of the
 * chosen rule to tab items and controls, and hands ErrorsResults on to the child controls.
 * Deleting a rule drops its errors and moves the error keys of later rules down by one index.
 * currentSelRule, comitem and isSaveCurrent are shared across all these handlers.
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
using System.Xml.Linq;
using VALRELIO.Workflow.Process.Controllers;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using Valrelio.ProcessEngine.Orgnization.Service.OrgnizationService;
using VALRELIO.Platform.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleExecution : MyTabBasePage
    {
        /// <summary>
        /// The rules being edited, which must be set before Loaded for anything to load. Each combo
        /// item carries one of them as its DataContext, and the list's ObjectPath is the prefix for
        /// every rule's validation key.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }

        /// <summary>
        /// Validation results, shared with the child grids. When this or its Results is null, the
        /// validation methods return at once; DellErrorInfo edits the keys inside it.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// When true, the next selection change saves the form into the rule it is leaving. Loaded
        /// clears it before the first load, and every selection change sets it back to true.
        /// </summary>
        private bool isSaveCurrent = true;

        /// <summary>
        /// Passed unchanged to Sylib.CheckTextBoxInputInt by txtCount_TextChanged; nothing in this
        /// class assigns it again.
        /// </summary>
        private String strHarderPersonNum = "";

        private String strFinishRage = "";

        /// <summary>
        /// The rule whose values the form shows. When it is null, SaveCurrent and the text handlers
        /// have nothing to write.
        /// </summary>
        private UserRule currentSelRule;

        /// <summary>
        /// Each option list pairs a display Name with the Value that is stored. InitRule finds the
        /// selection by matching Value, so the Value strings must match the stored rule data.
        /// </summary>
        List<ComboBoxData> listPriority = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = " ", Value = "0" },
           new ComboBoxData() { Name = "高", Value = "1" },
           new ComboBoxData() { Name = "低", Value = "-1" }
        };

        List<ComboBoxData> listWhen = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "任务完成", Value = "finish" },
           new ComboBoxData() { Name = "任务中止", Value = "abort" }
        };

        List<ComboBoxData> listCreateTask = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "不创建任务", Value = "false" },
           new ComboBoxData() { Name = "创建任务", Value = "true" }
        };

        List<ComboBoxData> listSelectMode = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "单人处理", Value = "1" },
           new ComboBoxData() { Name = "多人处理", Value = " " },
           new ComboBoxData() { Name = "不限", Value = "0" }
        };

        /// <summary>
        /// "preempt" and "paralle" are also compared as literals in InitRule, SaveCurrent and
        /// cbExecuteMode_SelectionChanged, so renaming one means changing all four places.
        /// </summary>
        List<ComboBoxData> listExecuteMode = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "抢占", Value = "preempt" },
           new ComboBoxData() { Name = "并行", Value = "paralle" },
           new ComboBoxData() { Name = "顺序", Value = "serial" }
        };

        List<ComboBoxData> listPreemptMode = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "打开时", Value = "open" },
           new ComboBoxData() { Name = "执行时", Value = "execute" }
        };

        List<ComboBoxData> listAllocMode = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "共同分配", Value = "together" },
           new ComboBoxData() { Name = "独立分配", Value = "alone" }
        };

        List<ComboBoxData> listOpenAction = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "标准", Value = "standard" },
           new ComboBoxData() { Name = "自动流转", Value = "advance" },
           new ComboBoxData() { Name = "自动完成", Value = "finish" }
        };

        List<ComboBoxData> listFinishMode = new List<ComboBoxData>() 
        { new ComboBoxData() { Name = "全部完成", Value = "all" },
           new ComboBoxData() { Name = "设置完成率", Value = "select" }
        };

        List<ComboBoxData> listImportant = new List<ComboBoxData>() 
        { 
            new ComboBoxData() { Name = "重要", Value = "2" },
            new ComboBoxData() { Name = "普通", Value = "1" },
            new ComboBoxData() { Name = "不重要", Value = "0" }
        };

        /// <summary>
        /// The item chosen last. When it is non-null at Loaded, it is chosen again and loading is
        /// skipped, so reloading the control keeps the user's place instead of rebuilding the list.
        /// </summary>
        ComboBoxItem comitem;

        public TabRuleExecution()
        {
            InitializeComponent();
            // Setup happens on Loaded, which WPF can raise again each time the control re-enters
            // the visual tree; the handler is written to cope with repeated calls.
            this.Loaded += new RoutedEventHandler(ControlUserTaskRuleExecution_Loaded);
        }


        #region 数据校验

        /// <summary>
        /// Marks the tabs and fields of the chosen rule that have errors, then gives the results to
        /// the child controls. It is called only after currentSelRule has been set, because both
        /// dictionary builders return null without it.
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || this.ErrorsResults.Results == null)
                return;
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
            this.controlGridHandler.ErrorsResults = ErrorsResults;
            this.controlGridHandler.ValidaUI();
            this.controlGridTaskAttribute.ErrorsResults = ErrorsResults;
            this.ControlOperate.ErrorsResults = ErrorsResults;
            this.ControlOperate.ValidaUI();
        }

        /// <summary>
        /// Looks only for a result whose key equals the list's own path exactly, meaning an error
        /// about the rule list as a whole rather than a single rule, and shows its message on
        /// comRules.
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || this.ErrorsResults.Results == null)
                return;

            string strDgLstRulesErrorPath = ReceiveRuleLst.ObjectPath;
            ValidationResult result = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == strDgLstRulesErrorPath);
            if (result != null)
            {
                ValidationTool.ValidadRuleCombox(comRules, result.Message);
            }
        }
        #endregion

        /// <summary>
        /// isEnable turns every editing control on or off. isClear resets texts, selections and
        /// child sources, so nothing from the previous rule stays visible while the next one is
        /// loaded.
        /// </summary>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;
            this.txtlTopics.IsEnabled = isEnable;
            this.btnTopics.IsEnabled = isEnable;
            this.txtContent.IsEnabled = isEnable;
            this.btnContent.IsEnabled = isEnable;
            this.cbPreemptMode.IsEnabled = isEnable;
            this.cbExecuteMode.IsEnabled = isEnable;
            this.cbfinishRage.IsEnabled = isEnable;
            this.cbPrior.IsEnabled = isEnable;
            this.tbControl.IsEnabled = isEnable;
            this.controlGridTaskAttribute.IsEnabled = isEnable;
            this.btnTipsMode.IsEnabled = isEnable;
            this.chkExecutorByLastTime.IsEnabled = isEnable;
            this.controlCalendar.IsEnabled = isEnable;
            this.controlGridHandler.IsEnabled = isEnable;
            this.controlGridUrger.IsEnabled = isEnable;
            this.ControlOperate.IsEnabled = isEnable;

            if (isClear)
            {
                txtCondition.Text = "";
                txtlTopics.Text = "";
                txtContent.Text = "";
                cbExecuteMode.SelectedItem = null;
                cbPreemptMode.SelectedItem = null;
                cbfinishRage.SelectedItem = null;
                cbPrior.SelectedItem = null;
                txtPriorExpress.Tag = null;
                this.txtPriorExpress.Text = "";
                this.controlGridTaskAttribute.AttributeGrid.ItemsSource = null;
                this.controlCalendar.SrcCalendar = null;
                this.controlGridHandler.OrgGrid.ItemsSource = null;
                this.controlGridUrger.OrgGrid.ItemsSource = null;
                this.ControlOperate.SrcOperatelst = null;
                this.chkExecutorByLastTime.IsChecked = false;
            }
        }


        #region 数据加载
        private void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the mode combos on every Loaded; the ItemsSource guards inside make the later
            // calls do nothing.
            InitalBasicData();

            if (this.comitem != null)
            {
                this.comRules.SelectedItem = comitem;
                return;
            }
            // The selection change raised by LoadData or btnAdd below then skips SaveCurrent;
            // currentSelRule is still null at that point in any case.
            isSaveCurrent = false;
            InitDispaly(false, false);

            // With no list the form stays disabled and the combo stays empty.
            if (ReceiveRuleLst == null) return;
            LoadData();
            ValidaUI();
        }

        private void InitalBasicData()
        {
            // Binds only once, so a repeated Loaded does not reset a selection the user has made.
            if (cbExecuteMode.ItemsSource == null)
            {

                cbExecuteMode.DisplayMemberPath = "Name";
                cbExecuteMode.ItemsSource = listExecuteMode;
                cbExecuteMode.SelectedIndex = -1;
            }


            if (cbPreemptMode.ItemsSource == null)
            {

                cbPreemptMode.DisplayMemberPath = "Name";
                cbPreemptMode.ItemsSource = listPreemptMode;
                cbPreemptMode.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Rebuilds the combo from the list and styles each item by its own error path. Choosing
        /// index 0 raises comRules_SelectionChanged, which loads that rule. An empty list gets a
        /// new rule through btnAdd_Click, so after a load there is always at least one rule.
        /// </summary>
        private void LoadData()
        {
            comRules.Items.Clear();
            if (ReceiveRuleLst.Count > 0)
            {
                foreach (Rule userRule in ReceiveRuleLst)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = userRule.Name;
                    item.DataContext = userRule;
                    ValidationTool.ValidadRuleComboxItem(item, ErrorsResults, userRule.ObjectPath);
                    comRules.Items.Add(item);
                }
                comRules.SelectedIndex = 0;
            }
            else
               btnAdd_Click(null, null);

        }

        /// <summary>
        /// 初试化规则信息
        /// </summary>
        private void InitRule()
        {

            if (currentSelRule != null)
            {
                // Only the condition's name is shown; the condition itself is edited through
                // DlgEasyExpress.
                txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;
                txtlTopics.Text = currentSelRule.Topics.GetValue() == null ? "" : currentSelRule.Topics.GetValue();
                txtContent.Text = currentSelRule.Content.GetValue() == null ? "" : currentSelRule.Content.GetValue();
                this.cbExecuteMode.SelectedItem = this.listExecuteMode.FirstOrDefault(p => p.Value == currentSelRule.ExecuteMode);

                // This runs after ExecuteMode has been chosen, so the values set here replace the
                // defaults that cbExecuteMode_SelectionChanged picks for a newly chosen mode. For
                // "paralle", a FinishRage of 100 maps to index 0; any other value, for example 60,
                // maps to index 1 with "60" in txtfinishRage. Other modes set neither combo.
                switch (currentSelRule.ExecuteMode)
                {
                    case "preempt":
                        this.cbPreemptMode.SelectedItem = this.listPreemptMode.FirstOrDefault(p => p.Value == this.currentSelRule.PreemptMode);
                        break;
                    case "paralle":
                        string str = currentSelRule.FinishRage.ToString();
                        if (str == "100")
                        {
                            this.cbfinishRage.SelectedIndex =  0;
                            break;
                        }
                        this.cbfinishRage.SelectedIndex = 1;
                        this.txtfinishRage.Text = (!string.IsNullOrEmpty((currentSelRule.FinishRage).ToString()) ? (currentSelRule.FinishRage).ToString() : "");
                        break;
                }

                // Priority "1" maps to index 1 and "-1" to index 2, while null or empty maps to
                // index 0. Any other value is treated as an expression: its name goes into the
                // text box, its value into Tag, and index 3 is chosen. SaveCurrent applies the
                // same mapping in reverse.
                switch (currentSelRule.Priority.Value)
                {
                    case "1":
                        cbPrior.SelectedIndex = 1;
                        break;
                    case "-1":
                        cbPrior.SelectedIndex = 2;
                        break;
                    default:
                        if (string.IsNullOrEmpty(currentSelRule.Priority.Value))
                        {
                            cbPrior.SelectedIndex = 0;
                        }
                        else
                        {
                            txtPriorExpress.Text = string.IsNullOrEmpty(currentSelRule.Priority.Name) ? "" : currentSelRule.Priority.Name;
                            txtPriorExpress.Tag = currentSelRule.Priority.Value;
                            cbPrior.SelectedIndex = 3;
                        }
                        break;
                }

                chkExecutorByLastTime.IsChecked = currentSelRule.ExecutorByLastTime;

                ///初始化试图控制信息
                controlGridTaskAttribute.SrcData = currentSelRule.TaskAttributes;
                // Child controls get the rule's own collections; their Save methods, called from
                // SaveCurrent, write edits back into them.
                controlGridHandler.InitData(currentSelRule.Executors, currentSelRule.Controllers, currentSelRule.ExecutorRanges);
                controlGridUrger.ReceiveData = currentSelRule.Urgers;
                ControlOperate.SrcOperatelst = currentSelRule.Operates;
                controlCalendar.SrcCalendar = currentSelRule.Calendar;
            }
        }

        #endregion

        #region 保存数据
        /// <summary>
        /// Copies the form's values into currentSelRule. It is called before the selection moves to
        /// another rule and by Save. Condition is not written here; its dialog works on the rule's
        /// Condition object directly.
        /// </summary>
        private bool SaveCurrent()
        {
            bool isRight = true;
            if (currentSelRule == null)
                return isRight;

            currentSelRule.Topics.SetValue(txtlTopics.Text);
            currentSelRule.Content.SetValue(txtContent.Text);

            if (cbExecuteMode.SelectedItem != null)
                currentSelRule.ExecuteMode = (cbExecuteMode.SelectedItem as ComboBoxData).Value;
            switch (currentSelRule.ExecuteMode)
            {
                // Index 0 means every task must finish (100). Otherwise the typed value is used,
                // for example "60" gives 60, and empty text falls back to 100; the text must parse
                // as an int. The parallel mode clears PreemptMode, and the preempt mode sets
                // FinishRage to 0. For "serial" both keep their old values.
                case "paralle":
                    string strIndex = cbfinishRage.SelectedIndex.ToString();
                    if (strIndex == "0")
                    {
                        currentSelRule.FinishRage = 100;
                    }
                    else
                    {
                        currentSelRule.FinishRage = (txtfinishRage.Text == "" ? 100 : int.Parse(txtfinishRage.Text));
                    }
                    currentSelRule.PreemptMode = null;
                    break;
                case "preempt":
                    if (cbPreemptMode.SelectedItem != null)
                        currentSelRule.PreemptMode = (cbPreemptMode.SelectedItem as ComboBoxData).Value;
                    currentSelRule.FinishRage = 0;
                    break;
            }

            // Index 3 takes the expression's name from the text box and its value from the Tag
            // that dialog_DoBackExpression set. With no selection (-1), Priority is left as it
            // was.
            switch (cbPrior.SelectedIndex)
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
                    currentSelRule.Priority.Name = string.IsNullOrEmpty(txtPriorExpress.Text) ? null : txtPriorExpress.Text;
                    currentSelRule.Priority.Value = txtPriorExpress.Tag == null ? null : txtPriorExpress.Tag.ToString();
                    break;
            }

            currentSelRule.ExecutorByLastTime = chkExecutorByLastTime.IsChecked.Value;

            // Each child control writes its own grid edits back into the collections it was given
            // in InitRule.
            controlGridTaskAttribute.Save();

            controlGridHandler.Save();
            ControlOperate.Save();

            controlCalendar.Save();

            return isRight;
        }

        /// <summary>
        /// Entry point for the tab host; it commits the rule currently shown.
        /// </summary>
        public override bool Save()
        {
            bool isRight = true;
            SaveCurrent();
            return isRight;
        }
        #endregion

        /// <summary>
        /// Adds a numbered rule and chooses it. Choosing it raises comRules_SelectionChanged, which
        /// saves the previous rule and loads the new, empty one. For example, existing names
        /// numbered 1 and 3 give the number "4" and the ID "userRule4".
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            UserRule ur = new UserRule();

            string NewID = GetCodeNewID();
            ur.Name = "执行规则" + NewID;
            ur.ID = "userRule" + NewID;

            ReceiveRuleLst.Add(ur);

            ComboBoxItem item = new ComboBoxItem();
            item.Content = ur.Name;
            item.DataContext = ur;
            comRules.Items.Add(item);

            comRules.SelectedItem = item;
        }

        /// <summary>
        /// Reads a number from each rule name through Sylib.GetNumberInt and returns the highest
        /// one plus one, or "1" when the list is empty, so numbers freed by deletions are not
        /// reused unless they were the highest.
        /// </summary>
        private string GetCodeNewID()
        {
            int[] countLst = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                string name = ReceiveRuleLst[i].Name;
                int len = name.Length;
                countLst[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }

            string ruleID;

            if (countLst.Count() <= 0)
            {
                ruleID = "1";
            }
            else
            {
                ruleID = (countLst.Max() + 1).ToString();
            }
            return ruleID;
        }


        /// <summary>
        /// Picks the neighbour to choose after deletion: the next item when there is one, otherwise
        /// the previous one. For example, deleting index 2 of 3 chooses index 1, while deleting the
        /// only item leaves nothing chosen and the form disabled.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem updateItem = null;
            int upindex = comRules.SelectedIndex - 1;
            int downindex = comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > downindex)
            {
                updateItem = comRules.Items[downindex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= upindex && upindex != -1)
            {
                updateItem = comRules.Items[upindex] as ComboBoxItem;
            }

            ComboBoxItem pp1 = comRules.SelectedItem as ComboBoxItem;
            if (pp1 != null)
            {
                var del = (pp1.DataContext as UserRule);

                // Must run before Remove, because it uses the rule's path and the list count from
                // before the deletion.
                DellErrorInfo(del, comRules.SelectedIndex);

                ReceiveRuleLst.Remove(del);
                comRules.Items.Remove(pp1);
            }
            if (updateItem != null)
            {
                comRules.SelectedItem = updateItem;
            }
        }

        /// <summary>
        /// Removes every result whose key contains the deleted rule's path, including nested paths
        /// under it. It then shifts the keys of later rules: for each i from the deleted index plus
        /// one up to the old count, "[i]" becomes "[i-1]". For example, deleting index 1 of 4 maps
        /// [2]→[1], [3]→[2] and [4]→[3]. Going in ascending order means a key that was just shifted
        /// down is never matched a second time.
        /// </summary>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || this.ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
            {
                return;
            }
            //移除此次的错误信息
            List<ValidationResult> RuleOwnError = this.ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (RuleOwnError != null)
            {
                foreach (var itemError in RuleOwnError)
                {
                    this.ErrorsResults.Results.Remove(itemError);
                }
            }
            //更新其他错误信息
            int nexNodeIndex = DelRuleIndex + 1;
            string RuleParentPath = ReceiveRuleLst.ObjectPath;

            for (int i = nexNodeIndex; i <= ReceiveRuleLst.Count; i++)
            {
                int upItemIndex = i - 1;
                string downValue = RuleParentPath + "[" + i + "]";
                string upValue = RuleParentPath + "[" + upItemIndex + "]";
                List<ValidationResult> RuleOthersError = this.ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (RuleOthersError != null)
                {
                    foreach (var item in RuleOthersError)
                    {
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. The form is first saved into the old rule, and then currentSelRule
        /// is cleared before InitDispaly empties the text boxes, so the TextChanged handlers raised
        /// by that clearing find no rule and write nothing. Only after that is the new rule loaded
        /// and validated.
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnDel.IsEnabled = this.comRules.SelectedItem != null ? true : false;

            if (isSaveCurrent)
                SaveCurrent();
            isSaveCurrent = true;
            currentSelRule = null;

            if (this.comRules.SelectedItem != null)
            {
                this.InitDispaly(true, true);
            }
            else
            {
                this.InitDispaly(false, true);
            }

            comitem = comRules.SelectedItem as ComboBoxItem;


            if (comitem != null)
            {

                currentSelRule = comitem.DataContext as UserRule;
                if (currentSelRule != null)
                {
                    InitRule();

                    ValidaSelectRule();
                }
            }
        }




        #region TextChanged

        /// <summary>
        /// Keeps Topics in step while typing. It returns while currentSelRule is null, which is the
        /// case while the form is being cleared between rules.
        /// </summary>
        private void txtlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            currentSelRule.Topics.SetValue(txtlTopics.Text);
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            currentSelRule.Content.SetValue(txtContent.Text);

        }

        /// <summary>
        /// Shows only the panel for the chosen mode and sets a default: preempt chooses index 1 in
        /// cbPreemptMode, and parallel chooses "all" (index 0) for the finish rate. Serial hides
        /// both panels.
        /// </summary>
        private void cbExecuteMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;

            ComboBoxData data = combox.SelectedItem as ComboBoxData;
            if (data != null)
            {
                this.gdPreempt.Visibility = System.Windows.Visibility.Collapsed;
                this.gdFinishRage.Visibility = System.Windows.Visibility.Collapsed;

                switch (data.Value)
                {
                    case "preempt":
                        this.gdPreempt.Visibility = System.Windows.Visibility.Visible;
                        this.cbPreemptMode.SelectedIndex = 1;
                        break;
                    case "paralle":
                        this.gdFinishRage.Visibility = System.Windows.Visibility.Visible;
                        this.cbfinishRage.SelectedIndex = 0;
                        break;
                }


            }
        }

        private void btnUrger_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null) return;
            // The dialog gets the urger grid's data and the grid itself, so it can update the grid
            // directly.
            DlgOrgSetDialog UrgerDialg = new DlgOrgSetDialog();
            UrgerDialg.SrcOrgList = controlGridUrger.ReceiveData;
            UrgerDialg.destControlGridOrg = controlGridUrger;
            UrgerDialg.Show();
        }

        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            DlgEasyExpress dialog = new DlgEasyExpress();
            dialog.DoBackCondition += this.dialg_DoBackCondition;
            dialog.SrcCondition = currentSelRule.Condition;
            dialog.Show();

        }

        /// <summary>
        /// Only refreshes the displayed name; the condition's data lives in the object the dialog
        /// was given.
        /// </summary>
        private void dialg_DoBackCondition(Condition condition)
        {
            if (string.IsNullOrEmpty(condition.Name))
                txtCondition.Text = "";
            else
                txtCondition.Text = condition.Name;
        }
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            // The dialog edits the topic's value list in place and updates txtlTopics directly.
            dialog.SrcExpressionLst = currentSelRule.Topics.Values;
            dialog.TextBoxObject = this.txtlTopics;
            dialog.IsVisbleExpress = true; //显示编辑表达式窗口
            dialog.Show();
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialog = new DlgLanguageSetDialog();
            dialog.SrcExpressionLst = currentSelRule.Content.Values;
            dialog.TextBoxObject = this.txtContent;
            dialog.IsVisbleExpress = true; //显示编辑表达式窗口
            dialog.Show();
        }

        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the expression text chooses index 3 (expression), so SaveCurrent reads the
            // priority from the text box and its Tag.
            this.cbPrior.SelectedIndex = 3;

        }

        private void txtCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strHarderPersonNum);
        }

        private void txtfinishRage_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strFinishRage);
        }

        /// <summary>
        /// Writes the typed name into the rule, storing an empty string for empty text. The combo
        /// item's Content is left unchanged.
        /// </summary>
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            if (string.IsNullOrEmpty(textbox.Text))
                currentSelRule.Name = "";
            else
                currentSelRule.Name = textbox.Text;

        }
        #endregion

        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            dialog.ExpressionKeyValue = this.currentSelRule.Priority;
            dialog.DoBackExpression += dialog_DoBackExpression;
            dialog.Show();
        }

        /// <summary>
        /// Empty name or value is stored as "", not null. SaveCurrent then saves Priority.Value as
        /// "" at index 3, and InitRule later shows such a rule as index 0, because it treats empty
        /// the same as null.
        /// </summary>
        private void dialog_DoBackExpression(Expression expression)
        {
            txtPriorExpress.Tag = string.IsNullOrEmpty(expression.Value) ? "" : expression.Value;
            txtPriorExpress.Text = string.IsNullOrEmpty(expression.Name) ? "" : expression.Name;
            this.cbPrior.SelectedIndex = 3;
        }

        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            DlgTipsMode dialog = new DlgTipsMode();
            // The dialog gets the rule's Tips object itself, so its edits apply without a save
            // step here.
            dialog.SrcTips = currentSelRule.Tips;
            dialog.Show();
        }

        #region
        /// <summary>
        /// Links the chosen rule's paths to the tab items that ValidationTool.ValidaUITab marks.
        /// Each path must be unique, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<String, Object> GetDicValidaTab()
        {
            if (this.currentSelRule == null)
                return null;
            Dictionary<String, Object> dicValidaTab = new Dictionary<String, Object>();

            String strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecutorRanges";
            dicValidaTab.Add(strUIPath.Trim(), this.titiHandler);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Urgers";
            dicValidaTab.Add(strUIPath.Trim(), this.tiUrger);

            strUIPath = currentSelRule.Calendar.ObjectPath;
            dicValidaTab.Add(strUIPath.Trim(), this.tiTimeLimit);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "TaskAttributes";
            dicValidaTab.Add(strUIPath.Trim(), this.tiTaskProperty);

            strUIPath = currentSelRule.Operates.ObjectPath;
            dicValidaTab.Add(strUIPath.Trim(), this.tiOperate);

            return dicValidaTab;
        }

        /// <summary>
        /// Links the chosen rule's paths to the single fields that ValidationTool.ValidaEelement
        /// marks. For example, "ExecuteMode" maps to cbExecuteMode, and the ExecutorRanges path
        /// maps to the handler grid.
        /// </summary>
        private Dictionary<String, Object> GetDicValidaUI()
        {
            if (this.currentSelRule == null)
                return null;

            Dictionary<String, Object> dicValidaUI = new Dictionary<String, Object>();

            String strUIPath = currentSelRule.Calendar.ObjectPath + ProcessPath.ProcessPathSeparator + "Tips";
            dicValidaUI.Add(strUIPath, this.btnTipsMode);

            strUIPath = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dicValidaUI.Add(strUIPath, this.txtCondition);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            dicValidaUI.Add(strUIPath, this.txtlTopics);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Content";
            dicValidaUI.Add(strUIPath, this.txtContent);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Priority";
            dicValidaUI.Add(strUIPath, this.cbPrior);

            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dicValidaUI.Add(strUIPath, this.cbExecuteMode);


            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "PreemptMode";
            dicValidaUI.Add(strUIPath, this.cbPreemptMode);


            strUIPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "FinishRage";
            dicValidaUI.Add(strUIPath, this.cbfinishRage);

            strUIPath = currentSelRule.ExecutorRanges.ObjectPath;
            dicValidaUI.Add(strUIPath, this.controlGridHandler.OrgGrid);

            return dicValidaUI;
        }
        #endregion
    }
}
