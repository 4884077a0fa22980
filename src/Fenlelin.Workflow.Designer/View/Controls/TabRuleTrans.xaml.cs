/*
 * Edits the list of transfer rules (TransRule) held in ReceiveRuleLst, showing one rule at a time
 * in the tab's controls. Each rule goes into the comRules combo box as an item whose DataContext
 * is the rule. Changing the selection first writes the controls back into the previous rule
 * (SaveCurrent). It then clears the controls, fills them from the new rule (InitDispaly, InitRule)
 * and marks validation errors through maps from object paths to controls. Add and delete keep
 * ReceiveRuleLst and comRules in step, and deleting also shifts the indexed paths of the remaining
 * validation results. currentSelRule, isSaveCurrent and comitem are shared by the load, selection
 * and save paths.
 */
using System;
using System.Linq;
using Divelements.SandRibbon;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Designer.DialogWindows;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Designer.ElementHost.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Runtime;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleTrans : MyTabBasePage
    {
        /// <summary>
        /// Must be set before the tab loads. Rules are added to and removed from this list
        /// directly, so the caller's list reflects every add and delete.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Shared validation results for the process. They are matched to controls by ObjectPath
        /// keys, and DellErrorInfo edits them in place when a rule is deleted.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }     //活动错误提示信息
        /// <summary>
        /// The rule shown in the controls, or null while the selection is switching. The
        /// text-changed handlers write into it, so it is cleared before the controls are reset.
        /// </summary>
        private TransRule currentSelRule;
        /// <summary>
        /// When false, the next comRules selection change skips SaveCurrent. The Loaded handler
        /// sets it to false before the first load, and every selection change sets it back to true.
        /// </summary>
        private bool isSaveCurrent = true;

        /// <summary>
        /// Passed to Sylib's integer check on each txtfinishRage change.
        /// </summary>
        private string strFinishRage = "";

        //提示方式
        List<ComboBoxData> listTipsMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "5*8", Value = "5*8" },
                     new ComboBoxData() { Name = "7*24", Value = "7*24" }
                };
        //优先级
        List<ComboBoxData> listPriority = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = " ", Value = "0" },
                     new ComboBoxData() { Name = "高", Value = "1" },
                     new ComboBoxData() { Name = "低", Value = "-1" }
                };
        //完成或中止时
        List<ComboBoxData> listWhen = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "任务完成", Value = "finish" },
                     new ComboBoxData() { Name = "任务中止", Value = "abort" },
                };

        //是否创建任务
        List<ComboBoxData> listCreateTask = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "不创建任务", Value = "false" },
                     new ComboBoxData() { Name = "创建任务", Value = "true" },
                };

        //选择模式
        List<ComboBoxData> listSelectMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "单人处理", Value = "single" },
                     new ComboBoxData() { Name = "多人处理", Value = "multi" },
                };
        //执行方式
        List<ComboBoxData> listExecuteMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "抢占", Value = "preempt" },
                     new ComboBoxData() { Name = "并行", Value = "paralle" },
                     new ComboBoxData() { Name = "顺序", Value = "serial" }
                };

        //抢占方式
        List<ComboBoxData> listPreemptMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "打开时", Value = "open" },
                     new ComboBoxData() { Name = "执行时", Value = "execute" },
                };
        //分配方式
        List<ComboBoxData> listAllocMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "共同分配", Value = "together" },
                     new ComboBoxData() { Name = "独立分配", Value = "alone" },
                };
        //操作方式
        List<ComboBoxData> listOpenAction = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "标准", Value = "standard" },
                     new ComboBoxData() { Name = "自动流转", Value = "advance" },
                     new ComboBoxData() { Name = "自动完成", Value = "finish" },
                };

        //选择方式
        List<ComboBoxData> listFinishMode = new List<ComboBoxData>
                {
                     new ComboBoxData() { Name = "全部完成", Value = "all" },
                     new ComboBoxData() { Name = "设置完成率", Value = "select" },
                };

        //重要性
        List<ComboBoxData> listImportant = new List<ComboBoxData> {
                     new ComboBoxData() { Name = "重要", Value = "2" },
                     new ComboBoxData() { Name = "普通", Value = "1" },
                     new ComboBoxData() { Name = "不重要", Value = "0" },
                };

        /// <summary>
        /// Setup is done in the Loaded handler rather than here, because ReceiveRuleLst is only
        /// assigned after construction.
        /// </summary>
        public TabRuleTrans()
        {
            // Loaded can fire again when the tab re-enters the visual tree, which is why the
            // handler checks comitem before reloading.
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(ControlUserTaskRuleExecution_Loaded);
        }

        //选择规则执行验证
        public void ValidaSelectRule()
        {
            // Nothing to mark when no results exist. Without a selected rule, both dictionary
            // builders return null.
            if (ErrorsResults == null || ErrorsResults.Results == null) return;

            //标签验证
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            // Tabs are marked first, then individual controls. The handler grid and the operate
            // control receive the same results and validate themselves; the task-attribute grid is
            // only given the results.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
            this.controlGridHandler.ErrorsResults = ErrorsResults;
            this.controlGridHandler.ValidaUI();
            this.controlGridTaskAttribute.ErrorsResults = ErrorsResults;
            this.ControlOperate.ErrorsResults = ErrorsResults;
            this.ControlOperate.ValidaUI();
        }

        /// <summary>
        /// Only the null check runs here, so the call in the Loaded handler has no effect beyond
        /// it.
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
        }

        //根据当前选中的规则进行显示初始化
        void InitDispaly(bool isEnable, bool isClear)
        {
            // isEnable turns every editable control on or off together; it is false when no rule
            // is selected.
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;

            this.controlTopics.IsEnabled = isEnable;
            this.btnTopics.IsEnabled = isEnable;
            this.controlContent.IsEnabled = isEnable;
            this.btnContent.IsEnabled = isEnable;

            this.cbPrior.IsEnabled = isEnable;
            this.controlCkSend.IsEnabled = isEnable;
            this.controlCkSendPrev.IsEnabled = isEnable;

            this.cbExecuteMode.IsEnabled = isEnable;
            this.cbPreemptMode.IsEnabled = isEnable;
            this.cbfinishRage.IsEnabled = isEnable;

            this.controlGridTaskAttribute.IsEnabled = isEnable;

            this.tbControl.IsEnabled = isEnable;
            this.btnTipsMode.IsEnabled = isEnable;
            this.controlGridHandler.IsEnabled = isEnable;
            this.controlCalendar.IsEnabled = isEnable;
            this.ControlOperate.IsEnabled = isEnable;
            // Clearing runs while currentSelRule is null (see comRules_SelectionChanged), so
            // emptying the topic and content boxes does not write blanks into a rule through their
            // TextChanged handlers.
            if (isClear)
            {
                this.txtCondition.Text = "";

                this.controlTopics.Text = "";
                this.controlContent.Text = "";

                this.cbPrior.SelectedItem = null;
                this.controlCkSend.IsChecked = false;
                this.controlCkSendPrev.IsChecked = false;

                this.cbExecuteMode.SelectedItem = null;
                this.cbPreemptMode.SelectedItem = null;
                this.cbfinishRage.SelectedItem = null;


                // The Tag holds the priority expression value and the Text its name; both are
                // reset so a stale expression is not saved into the next rule.
                this.txtPriorExpress.Tag = null;


                this.txtPriorExpress.Text = "";
                this.controlGridTaskAttribute.AttributeGrid.ItemsSource = null;
                this.controlGridHandler.OrgGrid.ItemsSource = null;
                this.ControlOperate.SrcOperatelst = null;
                this.controlCalendar.SrcCalendar = null;
            }
        }

        /// <summary>
        /// 当界面Loaded的时候已经把ReceiveRuleLst设置好了
        /// </summary>
        private void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            //绑定基本的显示控件
            InitalBasicData();

            // On a repeated Loaded the combo box is already filled, so the previously selected
            // item is restored and the list is not rebuilt.
            if (comitem != null)
            {

                this.comRules.SelectedItem = comitem;
                return;
            }
            // Skips SaveCurrent on the selection change that LoadData triggers, because no rule
            // has been shown yet.
            isSaveCurrent = false;
            this.InitDispaly(false, false);
            // LoadData selects the first rule, and the selection handler then fills and enables
            // the controls.
            LoadData();
            //主要是用于对象属性的验证
            ValidaUI();
        }

        void InitalBasicData()
        {
            // Bound only once, because Loaded may run several times.
            if (this.cbExecuteMode.ItemsSource == null)
            {
                this.cbExecuteMode.DisplayMemberPath = "Name";
                this.cbExecuteMode.ItemsSource = listExecuteMode;
                // Starts with no mode selected; InitRule picks the rule's mode later.
                this.cbExecuteMode.SelectedIndex = -1;
            }

            if (this.cbPreemptMode.ItemsSource == null)
            {
                this.cbPreemptMode.DisplayMemberPath = "Name";
                this.cbPreemptMode.ItemsSource = listPreemptMode;
                this.cbPreemptMode.SelectedIndex = -1;
            }
        }

        private void LoadData()
        {
            // Without a list there is nothing to show, and the controls stay disabled.
            if (ReceiveRuleLst == null)
            {
                return;
            }
            this.comRules.Items.Clear();
            // An empty list gets one new rule straight away; btnAdd_Click adds and selects it.
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);
                return;
            }

            // Rules are held as Rule here but read back as TransRule. An item whose rule is not a
            // TransRule leaves currentSelRule null, so its fields are never filled or saved.
            foreach (Rule item in ReceiveRuleLst)
            {
                ComboBoxItem com = new ComboBoxItem();
                com.Content = item.Name;
                com.DataContext = item;
                // Marks the combo item itself when the validation results contain errors under
                // this rule's ObjectPath.
                ValidationTool.ValidadRuleComboxItem(com, ErrorsResults, item.ObjectPath);
                this.comRules.Items.Add(com);
            }
            // Selecting index 0 raises comRules_SelectionChanged, which loads the first rule into
            // the controls.
            this.comRules.SelectedIndex = 0;
        }

        /// <summary>
        /// 根据当前传过来的 currentSelRule 进行数据初始化
        /// </summary>
        void InitRule()
        {
            if (currentSelRule != null)
            {
                // The condition text box only shows the condition's name; the condition itself is
                // edited through DlgEasyExpress.
                this.txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;
                // Topics and Content are read and written with the empty-string key everywhere in
                // this tab.
                this.controlTopics.Text = string.IsNullOrEmpty(currentSelRule.Topics.GetValue("")) ? "" : currentSelRule.Topics.GetValue("");
                this.controlContent.Text = string.IsNullOrEmpty(currentSelRule.Content.GetValue("")) ? "" : currentSelRule.Content.GetValue("");

                // Setting the mode runs cbExecuteMode_SelectionChanged, which resets cbPreemptMode
                // to 1 and cbfinishRage to 0. The switch below therefore runs after it and
                // overwrites those defaults with the rule's stored values.
                this.cbExecuteMode.SelectedItem = listExecuteMode.FirstOrDefault(p => p.Value == currentSelRule.ExecuteMode);
                switch (currentSelRule.ExecuteMode)
                {
                    case "paralle":
                        // A finish rate of 100 is shown as option 0 (all finished). Any other
                        // value, for example 60, selects option 1 and puts 60 in txtfinishRage.
                        // SaveCurrent reverses this mapping.
                        if (currentSelRule.FinishRage.ToString() == "100")
                        {
                            this.cbfinishRage.SelectedIndex = 0;
                        }
                        else
                        {
                            this.cbfinishRage.SelectedIndex = 1;
                            this.txtfinishRage.Text = string.IsNullOrEmpty(currentSelRule.FinishRage.ToString()) ? "" : currentSelRule.FinishRage.ToString();
                        }
                        break;
                    case "preempt":
                        this.cbPreemptMode.SelectedItem = listPreemptMode.FirstOrDefault(p => p.Value == currentSelRule.PreemptMode);
                        break;
                }
                // Priority value "1" maps to index 1 and "-1" to index 2, and an empty value maps
                // to index 0. Any other value is taken as an expression: index 3, with its name in
                // the text box and its value in the Tag.
                switch (currentSelRule.Priority.Value)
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

                this.controlCkSend.IsChecked = currentSelRule.ThenAdvanceToDefault;
                this.controlCkSendPrev.IsChecked = currentSelRule.ThenAdvanceToPrev;

                // The child grids and controls get the rule's own collections, and their Save
                // calls in SaveCurrent write back into them.
                this.controlGridTaskAttribute.SrcData = currentSelRule.TaskAttributes;
                this.controlGridHandler.InitData(currentSelRule.Executors,currentSelRule.ExecutorRanges);
                this.ControlOperate.SrcOperatelst = currentSelRule.Operates;
                this.controlCalendar.SrcCalendar = currentSelRule.Calendar;
            }
        }

        /// <summary>
        /// Writes the controls back into currentSelRule. It is the reverse of InitRule and runs on
        /// selection change and from Save. It returns true in every case.
        /// </summary>
        private bool SaveCurrent()
        {
            bool isOk = true;

            if (currentSelRule != null)
            {
                currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
                currentSelRule.Content.SetValue(this.controlContent.Text, "");

                // With no mode selected, the rule keeps its earlier ExecuteMode, and the switch
                // below then acts on that earlier value.
                if (this.cbExecuteMode.SelectedItem !=null)
                    currentSelRule.ExecuteMode = (this.cbExecuteMode.SelectedItem as ComboBoxData).Value;
                switch (currentSelRule.ExecuteMode)
                {
                    case "paralle":
                        // Option 0 means all must finish and stores 100. Option 1 stores the typed
                        // rate, with an empty box falling back to 100. For example, "75" stores
                        // 75.
                        if (this.cbfinishRage.SelectedIndex.ToString() == "0")
                        {
                            currentSelRule.FinishRage = 100;
                        }
                        else
                        {
                            currentSelRule.FinishRage =this.txtfinishRage.Text == "" ?100 : int.Parse(this.txtfinishRage.Text);
                        }
                        // Parallel and preempt each clear the other's setting: parallel nulls
                        // PreemptMode, and preempt sets FinishRage to 0. Serial changes neither.
                        currentSelRule.PreemptMode = null;
                        break;
                    case "preempt":
                        if (this.cbPreemptMode.SelectedItem != null)
                        {
                            currentSelRule.PreemptMode = (this.cbPreemptMode.SelectedItem as ComboBoxData).Value;
                        }
                        currentSelRule.FinishRage = 0;
                        break;
                }
                // Mirrors the mapping in InitRule. Index 3 takes the expression name from the text
                // box and the value from its Tag, which dialog_DoBackExpression sets.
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
                        currentSelRule.Priority.Name = string.IsNullOrEmpty(this.txtPriorExpress.Text) ? null : this.txtPriorExpress.Text;
                        currentSelRule.Priority.Value = this.txtPriorExpress.Tag == null ? null : this.txtPriorExpress.Tag.ToString();
                        break;
                }
                

                // Joins the checked options with ';'. Both checked gives "default;prev", and only
                // the second gives "prev".
                string modes = "";
                if (controlCkSend.IsChecked.Value)
                {
                    if (modes != "") { modes += ";"; }
                    modes += "default";
                }
                if (controlCkSendPrev.IsChecked.Value)
                {
                    if (modes != "") { modes += ";"; }
                    modes += "prev";
                }
                currentSelRule.ThenAdvanceMode = modes;

                // Each child control saves into the collection that InitRule handed to it.
                this.controlGridTaskAttribute.Save();
                this.controlGridHandler.Save();
                this.controlCalendar.Save();
                this.ControlOperate.Save();
            }
            return isOk;
        }

        /// <summary>
        /// Writes the current rule's controls into the model; this override returns true in every
        /// case.
        /// </summary>
        public override bool Save()
        {
            bool isOk = true;
            SaveCurrent();
            return isOk;
        }




        //条件设置
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits the rule's Condition object directly; the callback only refreshes
            // the text shown.
            if (currentSelRule == null) { return; }
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        void dialg_DoBackCondition(Condition condition)
        {
            this.txtCondition.Text = string.IsNullOrEmpty( condition.Name)?"" : condition.Name;
        }


        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog lan = new DlgLanguageSetDialog();
            // The dialog gets the rule's language value list and the text box itself, so it can
            // change both. This handler does not check currentSelRule for null.
            lan.SrcExpressionLst = currentSelRule.Topics.Values;
            lan.TextBoxObject = this.controlTopics;
            lan.IsVisbleExpress = true;
            lan.Show();
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog lan = new DlgLanguageSetDialog();
            lan.SrcExpressionLst = currentSelRule.Content.Values;
            lan.TextBoxObject = this.controlContent;
            lan.IsVisbleExpress = true;
            lan.Show();
        }

        /// <summary>
        /// 执行方式Change
        /// </summary>
        private void cbExecuteMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows only the settings panel for the chosen mode (preempt or parallel; serial shows
            // neither) and resets that panel to its first default. InitRule relies on these
            // defaults being replaced after this handler runs.
            ComboBox cb = sender as ComboBox;
            ComboBoxData cbd = cb.SelectedItem as ComboBoxData;

            if (cbd != null)
            {
                this.gdPreempt.Visibility = System.Windows.Visibility.Collapsed;
                this.gdFinishRage.Visibility = System.Windows.Visibility.Collapsed;

                switch (cbd.Value)
                {
                    case "preempt":
                        this.gdPreempt.Visibility = System.Windows.Visibility.Visible;
                        // Index 1 of listPreemptMode is "execute".
                        this.cbPreemptMode.SelectedIndex = 1;
                        break;
                    case "paralle":
                        this.gdFinishRage.Visibility = System.Windows.Visibility.Visible;
                        this.cbfinishRage.SelectedIndex = 0;
                        break;
                }
            }

        }

        /// <summary>
        /// Writes each edit straight into the rule. It does nothing while currentSelRule is null,
        /// and that is what stops the reset in InitDispaly from blanking a rule.
        /// </summary>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null) { return; }
            currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
        }

        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null) { return; }
            currentSelRule.Content.SetValue(this.controlContent.Text, "");
        }

        //优先级表达式
        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits the rule's Priority; the callback then copies the result back into
            // the text box and its Tag.
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            dialog.ExpressionKeyValue = currentSelRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        void dialog_DoBackExpression(Expression expression)
        {
            // Stores the value in the Tag and the name in Text, then selects index 3 so
            // SaveCurrent saves it as an expression priority.
            this.txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            this.txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            this.cbPrior.SelectedIndex = 3;
        }

        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            DlgTipsMode tipsMode = new DlgTipsMode();
            // The dialog works on the rule's Tips object directly; nothing is copied back here.
            tipsMode.SrcTips = currentSelRule.Tips;
            tipsMode.Show();
        }

        //完成率
        private void txtfinishRage_TextChanged(object sender, TextChangedEventArgs e)
        {
            //过滤文本框内容
            Sylib.CheckTextBoxInputInt(sender, this.strFinishRage);
        }
        //提示选项卡key
        private Dictionary<string, object> GetDicValidaTab()
        {
            // Maps object-path keys to tab items so ValidationTool can mark a tab when any error
            // falls under that path. For example, rule path P gives the key P, the separator, then
            // "ExecutorRanges", mapped to the handler tab.
            if (currentSelRule == null) return null;
            // Dictionary.Add throws on a duplicate key, so each path built here must be distinct.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            //participants->执行者
            string key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecutorRanges";
            dic.Add(key, this.tiHandler);
            key = currentSelRule.Calendar.ObjectPath;
            dic.Add(key.Trim(), this.tiTimeLimit);
            //attribute->属性
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "TaskAttributes";
            dic.Add(key.Trim(), this.tiTaskProperty);
            key = currentSelRule.Operates.ObjectPath;
            dic.Add(key.Trim(), this.tiOperate);
            return dic;
        }
        //提示控件key
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Like GetDicValidaTab, but each key maps to a single input control so the control can
            // be marked individually.
            if (currentSelRule == null) return null;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The condition error is keyed on the condition's Value path but is shown on the text
            // box that holds its name.
            string key = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(key, this.txtCondition);
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            dic.Add(key, this.controlTopics);
            key = currentSelRule.Content.ObjectPath;
            dic.Add(key, this.controlContent);
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dic.Add(key, this.cbExecuteMode);
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "PreemptMode";
            dic.Add(key, this.cbPreemptMode);
            key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "FinishRage";
            dic.Add(key, this.cbfinishRage);
            return dic;
        }



        /// <summary>
        /// Last item selected in comRules. The Loaded handler uses it to tell a repeated load from
        /// the first one.
        /// </summary>
        private ComboBoxItem comitem = null;
        /// <summary>
        /// Order matters here: the previous rule is saved before currentSelRule is cleared, and it
        /// is cleared before InitDispaly empties the text boxes, so their TextChanged handlers
        /// cannot overwrite any rule.
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is allowed only while a rule is selected.
            this.btnDel.IsEnabled = this.comRules.SelectedItem == null ? false : true;
            if (isSaveCurrent) SaveCurrent();
            currentSelRule = null;
            isSaveCurrent = true;
            if (this.comRules.SelectedItem == null)
            {
                InitDispaly(false, true);
            }
            else
            {
                InitDispaly(true, true);
            }


            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                // Items whose DataContext is not a TransRule leave the controls enabled but empty.
                currentSelRule = comitem.DataContext as TransRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }

        /// <summary>
        /// Adds the rule to the model list and to the combo box in matching order; selecting the
        /// new item saves the previous rule and shows this one.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            TransRule rule = new TransRule();
            // The same number is used in both the name and the ID. For example, if existing names
            // give 1 and 3, the new rule gets number 4 and ID "transRule4".
            String CodeNewID = GetCodeNewID();
            rule.Name = "转发规则" + CodeNewID;
            rule.ID = "transRule" + CodeNewID;
            this.ReceiveRuleLst.Add(rule);
            ComboBoxItem com = new ComboBoxItem();
            com.Content = rule.Name;
            com.DataContext = rule;
            this.comRules.Items.Add(com);
            this.comRules.SelectedItem = com;

        }

        //自动得到控件的编号
        private string GetCodeNewID()
        {
            // Collects the integer Sylib.GetNumberInt returns for each rule name and gives back
            // the largest plus one, or "1" when the list is empty.
            int[] isdigitIDs = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                int girlNav = ReceiveRuleLst[i].Name.Length;
                isdigitIDs[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }
            string Code = "";
            if (isdigitIDs.Count() <= 0)
            {
                Code = "1";
            }
            else
            {
                Code = (isdigitIDs.Max() + 1).ToString();
            }

            return Code;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem downItem = null;
            // Picks the item to select after deletion: the next one if it exists, otherwise the
            // previous one. For example, deleting index 2 of 3 selects index 1. Deleting the only
            // rule selects nothing, and the selection handler then disables the controls.
            int afterDelIndex = this.comRules.SelectedIndex - 1;
            int DownindexOf = this.comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > DownindexOf)
            {
                downItem = this.comRules.Items[DownindexOf] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= afterDelIndex && afterDelIndex != -1)
            {
                downItem = this.comRules.Items[afterDelIndex] as ComboBoxItem;
            }

            ComboBoxItem com = this.comRules.SelectedItem as ComboBoxItem;
            if (com != null)
            {
                TransRule rule = com.DataContext as TransRule;
                // Runs before the rule leaves ReceiveRuleLst, because the path shift in
                // DellErrorInfo counts the list including the deleted rule.
                DellErrorInfo(rule, this.comRules.SelectedIndex);
                this.ReceiveRuleLst.Remove(rule);
                this.comRules.Items.Remove(com);
            }
            if (downItem != null)
            {
                comRules.SelectedItem = downItem;
            }
        }

        //删除规则项
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            //这条要在删除之前做，如果没有错误的话直接返回,规则级的错误
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0) return;
            //找到该对象（规则）的信息
            List<ValidationResult> ruleList = ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            // First drops every result whose key contains the deleted rule's ObjectPath.
            if (ruleList != null)
            {
                foreach (ValidationResult item in ruleList)
                {
                    ErrorsResults.Results.Remove(item);
                }
            }

            //删除后该对象（规则）的后面的错误路径下移？
            int newindex = DelRuleIndex + 1;
            // Renumbers later rules' result keys down by one, in ascending order. For example,
            // deleting index 1 from a list of 4 with path L rewrites L[2] to L[1], L[3] to L[2]
            // and L[4] to L[3]. Ascending order keeps each rewritten key from being matched again
            // in the next pass.
            string downPath = ReceiveRuleLst.ObjectPath;
            for (int i = newindex; i <= ReceiveRuleLst.Count; i++)
            {
                int upindex = i - 1;
                string downValue = downPath + "[" + i + "]";
                string upValue = downPath + "[" + upindex + "]";
                List<ValidationResult> ListDownItem = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (ListDownItem != null)
                {
                    foreach (ValidationResult tDiteminListDownItem in ListDownItem)
                    {
                        tDiteminListDownItem.ValidationUri.Key = tDiteminListDownItem.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }

        }

        //检测是否选中一个checkbox 
        private bool IsLastCheckedControl()
        {
            // True when neither advance option is checked.
            if (this.controlCkSend.IsChecked != true && this.controlCkSendPrev.IsChecked != true)
            {
                return true;
            }
            return false;
        }

        //多个checkbox事件
        private void controlCkSend_Click(object sender, RoutedEventArgs e)
        {
            // The click handlers recheck a box when unchecking it would leave both unchecked, so
            // at least one advance option stays selected.
            if (IsLastCheckedControl()) { this.controlCkSend.IsChecked = true; }

        }

        private void controlCkSendPrev_Click(object sender, RoutedEventArgs e)
        {
            if (IsLastCheckedControl()) { this.controlCkSendPrev.IsChecked = true; }
        }

        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the expression box switches the priority to the expression entry, index 3,
            // which SaveCurrent reads from txtPriorExpress.
            this.cbPrior.SelectedIndex = 3;
        }
    }
}
