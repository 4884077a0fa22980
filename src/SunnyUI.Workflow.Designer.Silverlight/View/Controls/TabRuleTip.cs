/*
 * Edits a list of tip rules inside a designer tab. A combo box lists each rule from
 * ReceiveRuleLst, and selecting one copies its condition name, topics, content, priority,
 * create-task flag, handlers and operations into the editors. Changing the selection or calling
 * Save writes the editors back into the previously selected rule through SaveCurrent, while
 * isSaveCurrent suppresses that write-back for the first selection after loading. The add and
 * delete buttons keep ReceiveRuleLst and the combo box items in step. When ErrorsResults is set,
 * the tab, the editors and the combo items whose object paths carry errors are marked.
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
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleTip : MyTabBasePage
    {
        #region 属性

        /// <summary>
        /// Rules being edited. Assign this before Loaded fires or before calling InitData, because
        /// nothing loads while it is null.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
        /// <summary>
        /// Validation output, matched to controls by object path; while it is null, the validation
        /// steps return early.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        /// <summary>
        /// The rule the editors currently show. It is null between clearing the editors and loading
        /// a selection, so the TextChanged handlers do not write into any rule during that time.
        /// </summary>
        private TipsRule currentSelRule;
        private ComboBoxItem comitem;
        /// <summary>
        /// When false, the next selection change skips SaveCurrent. Every selection change sets it
        /// back to true, so it suppresses only that one write-back.
        /// </summary>
        private bool isSaveCurrent = true;
        private List<ComboBoxData> listTipsMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "5*8", Value = "5*8" },
            new ComboBoxData() { Name = "7*24", Value = "7*24" }};
        private List<ComboBoxData> listWhen = new List<ComboBoxData>(){ new ComboBoxData() { Name = "任务完成", Value = "finish" },
            new ComboBoxData() { Name = "任务中止", Value = "abort" }};
        private List<ComboBoxData> listCreateTask = new List<ComboBoxData>(){ new ComboBoxData() { Name = "不创建任务", Value = "false" },
            new ComboBoxData() { Name = "创建任务", Value = "true" }};
        private List<ComboBoxData> listSelectMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "单人处理", Value = "single" },
            new ComboBoxData() { Name = "多人处理", Value = "multi" }};


        private List<ComboBoxData> listExecuteMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "抢占", Value = "preempt" },
            new ComboBoxData() { Name = "并行", Value = "paralle" }, new ComboBoxData() { Name = "顺序", Value = "serial" }};
        private List<ComboBoxData> listPreemptMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "打开时", Value = "open" },
            new ComboBoxData() { Name = "执行时", Value = "execute" }};
        private List<ComboBoxData> listAllocMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "共同分配", Value = "together" },
            new ComboBoxData() { Name = "独立分配", Value = "alone" }};


        private List<ComboBoxData> listOpenAction = new List<ComboBoxData>(){ new ComboBoxData() { Name = "标准", Value = "standard" },
            new ComboBoxData() { Name = "自动流转", Value = "advance" },
            new ComboBoxData() { Name = "自动完成", Value = "finish" }};
        private List<ComboBoxData> listFinishMode = new List<ComboBoxData>(){ new ComboBoxData() { Name = "全部完成", Value = "all" },
            new ComboBoxData() { Name = "设置完成率", Value = "select" }};
        private List<ComboBoxData> listImportant = new List<ComboBoxData>(){ new ComboBoxData() { Name = "重要", Value = "2" },
                                                                            new ComboBoxData() { Name = "普通", Value = "1" },
                                                                            new ComboBoxData() { Name = "不重要", Value = "0" }};

        #endregion 属性

        #region 初始化

        public TabRuleTip()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlTipPage_Loaded);
        }

        void ControlTipPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading is skipped when no list has been assigned; InitData can be called later
            // instead.
            if (ReceiveRuleLst != null)
            {
                InitData();
            }
        }

        public void InitData()
        {
            // The flag is cleared so the selection that LoadData triggers does not save editor
            // contents into a rule. The editors start disabled and are enabled only once a rule is
            // selected.
            isSaveCurrent = false;
            InitDispaly(false, false);
            LoadData();
            ValidaUI();
        }

        #endregion 初始化

        #region 数据合法性验证

        /// <summary>
        /// Runs after InitRule for the newly selected rule. The two dictionaries map error object
        /// paths to the tab item and the controls to mark, and GetDicValidaUI also marks the rule
        /// combo box as a side effect. The handler grid and the operations control receive the same
        /// results and validate themselves.
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());

            controlGridHandler.ErrorsResults = ErrorsResults;
            controlGridHandler.ValidaUI();

            ControlOperate.ErrorsResults = ErrorsResults;
            ControlOperate.ValidaUI();
        }

        public void ValidaUI()
        {
            if (ErrorsResults == null)
                return;
        }

        #endregion 数据合法性验证

        #region 界面

        /// <summary>
        /// isEnable switches every editor together. isClear also blanks them: text, the priority
        /// selection and custom expression, the checkbox, the handler grid and the operations list.
        /// </summary>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            txtCondition.IsEnabled = isEnable;
            btnCondition.IsEnabled = isEnable;
            controlTopics.IsEnabled = isEnable;
            btnTopics.IsEnabled = isEnable;
            controlContent.IsEnabled = isEnable;
            lblPrior.IsEnabled = isEnable;

            ckToRead.IsEnabled = isEnable;
            controlUI.IsEnabled = isEnable;
            btnContent.IsEnabled = isEnable;
            cbPrior.IsEnabled = isEnable;
            tbControl.IsEnabled = isEnable;
            controlGridHandler.IsEnabled = isEnable;
            ControlOperate.IsEnabled = isEnable;
            if (isClear)
            {
                txtCondition.Text = "";
                controlTopics.Text = "";
                controlContent.Text = "";
                controlUI.ReceiveUI = null;
                cbPrior.SelectedItem = null;
                txtPriorExpress.Tag = null;
                txtPriorExpress.Text = "";
                ckToRead.IsChecked = false;
                controlGridHandler.OrgGrid.ItemsSource = null;
                ControlOperate.SrcOperatelst = null;
            }
        }

        #endregion 界面

        #region 规则操作

        private void LoadData()
        {
            if (ReceiveRuleLst == null)
                return;
            comRules.Items.Clear();
            // An empty list gets one new rule at once; btnAdd_Click adds it to both the list and
            // the combo box and selects it.
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);
                return;
            }
            foreach (var t in ReceiveRuleLst)
            {

                ComboBoxItem item = new ComboBoxItem();
                item.Content = t.Name;
                item.DataContext = t;
                // Marks the item from ErrorsResults using the rule's object path.
                ValidationTool.ValidadRuleComboxItem(item, ErrorsResults, t.ObjectPath);
                comRules.Items.Add(item);

            }
            // Selecting index 0 raises SelectionChanged, which loads the first rule into the
            // editors. The cleared flag stops the handler from first saving the blank editors into
            // a rule.
            isSaveCurrent = false;
            comRules.SelectedIndex = 0;
        }

        #region 规则参数

        private void InitRule()
        {
            if (currentSelRule == null)
                return;
            txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;

            controlTopics.Text = String.IsNullOrEmpty(currentSelRule.Topics.GetValue("")) ? "" : currentSelRule.Topics.GetValue("");
            controlContent.Text = String.IsNullOrEmpty(currentSelRule.Content.GetValue("")) ? "" : currentSelRule.Content.GetValue("");

            controlUI.ReceiveUI = currentSelRule.UI;

            // Maps the stored priority value to a cbPrior index: "1" gives 1, "-1" gives 2, and
            // null or empty gives 0. Any other value is a custom expression, shown at index 3 with
            // its name as text and its value kept in Tag. SaveCurrent applies the reverse mapping,
            // so a value of "1" loads as index 1 and saves back as "1".
            switch (currentSelRule.Priority.Value)
            {
                case "1":
                    cbPrior.SelectedIndex = 1;
                    break;
                case "-1":
                    cbPrior.SelectedIndex = 2;
                    break;
                default:
                    {
                        //普通
                        if (String.IsNullOrEmpty(currentSelRule.Priority.Value))
                        {
                            cbPrior.SelectedIndex = 0;
                        }
                        else
                        {
                            //自定义    
                            txtPriorExpress.Text = String.IsNullOrEmpty(currentSelRule.Priority.Name) ? "" : currentSelRule.Priority.Name;
                            txtPriorExpress.Tag = currentSelRule.Priority.Value;
                            cbPrior.SelectedIndex = 3;
                        }
                        break;
                    }
            }

            ckToRead.IsChecked = currentSelRule.CreateTask;
            ////处理人员
            controlGridHandler.InitData(currentSelRule.Executors, currentSelRule.ExecutorRanges);
            ControlOperate.SrcOperatelst = currentSelRule.Operates;
        }

        /// <summary>
        /// Writes the editor state into currentSelRule and does nothing when no rule is selected.
        /// The result is true in every case.
        /// </summary>
        private bool SaveCurrent()
        {
            bool isSave = true;
            if (currentSelRule != null)
            {
                currentSelRule.Topics.SetValue(controlTopics.Text, "");
                currentSelRule.Content.SetValue(controlContent.Text, "");
                // Index -1 matches no case and leaves the stored priority unchanged. Index 3 takes
                // the expression name from the text box and its value from Tag, each stored as
                // null when missing or empty.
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
                        currentSelRule.Priority.Name = String.IsNullOrEmpty(txtPriorExpress.Text) ? null : txtPriorExpress.Text;
                        currentSelRule.Priority.Value = txtPriorExpress.Tag == null ? null : txtPriorExpress.Tag.ToString();
                        break;
                }
                currentSelRule.CreateTask = ckToRead.IsChecked.Value;

                // Handler and operation edits are saved by their own controls, which received the
                // rule's collections in InitRule.
                controlGridHandler.Save();
                ControlOperate.Save();
            }
            return isSave;
        }

        #endregion 规则参数

        /// <summary>
        /// Saves only the selected rule; other rules were written back when the selection left
        /// them. It returns true regardless.
        /// </summary>
        public override bool Save()
        {
            bool isSave = true;
            SaveCurrent();
            return isSave;

        }
        #endregion 规则操作

        #region 简易条件编辑

        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
                return;

            // The dialog receives the rule's Condition object; the callback only refreshes
            // txtCondition from the returned condition's Name.
            var dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        void dialg_DoBackCondition(Condition condition)
        {
            txtCondition.Text = String.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        #endregion 简易条件编辑

        #region 提示内容

        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the rule's topic value list and the text box to update. This button
            // is enabled only while a rule is selected.
            var dialog = new DlgLanguageSetDialog { SrcExpressionLst = currentSelRule.Topics.Values, TextBoxObject = controlTopics, IsVisbleExpress = true };
            dialog.Show();
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DlgLanguageSetDialog { SrcExpressionLst = currentSelRule.Content.Values, TextBoxObject = controlContent, IsVisbleExpress = true };
            dialog.Show();
        }

        /// <summary>
        /// Stores the topic text into the rule on every change, so typed text reaches the rule even
        /// before SaveCurrent runs. The null check keeps the clearing done by InitDispaly away from
        /// any rule.
        /// </summary>
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            currentSelRule.Topics.SetValue(controlTopics.Text, "");
        }

        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            currentSelRule.Content.SetValue(controlContent.Text, "");
        }

        #endregion 提示内容

        #region 优先级

        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the rule's Priority. The callback shows the chosen expression
            // in txtPriorExpress and switches cbPrior to the custom index 3, which is the case
            // SaveCurrent reads it from.
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            dialog.ExpressionKeyValue = currentSelRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        void dialog_DoBackExpression(Expression expression)
        {
            // A null value or name is shown and stored as an empty string.
            txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            cbPrior.SelectedIndex = 3;
        }

        /// <summary>
        /// Clicking the custom expression box selects the custom priority option.
        /// </summary>
        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbPrior.SelectedIndex = 3;
        }

        #endregion 优先级

        #region 验证

        /// <summary>
        /// Maps the path of the rule's ExecutorRanges, joined with
        /// ProcessPath.ProcessPathSeparator, to the handler tab item so errors there mark the tab.
        /// Returns null when no rule is selected.
        /// </summary>
        Dictionary<string, object> GetDicValidaTab()
        {
            if (currentSelRule == null)
                return null;
            var _dic = new Dictionary<string, object>();
            var _Key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecutorRanges";

            _dic.Add(_Key, tiHandler);
            return _dic;
        }


        /// <summary>
        /// Besides building the map, marks comRules with the message of the first result keyed by
        /// the rule list's own path. It relies on ErrorsResults.Results being non-null, which
        /// ValidaSelectRule checks first. Condition errors, keyed on the condition's Value path,
        /// show on txtCondition; topic errors show on controlTopics.
        /// </summary>
        Dictionary<string, object> GetDicValidaUI()
        {
            if (currentSelRule == null)
                return null;
            var _dic = new Dictionary<string, object>();
            var errorPath = ReceiveRuleLst.ObjectPath;

            var re = ErrorsResults.Results.FirstOrDefault((p) => p.ValidationUri.Key == errorPath);
            if (re != null)
            {
                ValidationTool.ValidadRuleCombox(comRules, re.Message);
            }

            var _Key = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            _dic.Add(_Key, txtCondition);

            _Key = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            _dic.Add(_Key, controlTopics);

            return _dic;
        }

        #endregion 验证

        #region 规则选择，增加，删除

        /// <summary>
        /// Order matters. The outgoing rule is saved while currentSelRule still points to it.
        /// currentSelRule is then nulled before InitDispaly clears the editors, so their
        /// TextChanged handlers cannot blank the outgoing rule's topics and content. Only then is
        /// the new rule loaded and validated.
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDel.IsEnabled = comRules.SelectedItem == null ? false : true;
            if (isSaveCurrent)
            {
                SaveCurrent();
            }
            isSaveCurrent = true;
            currentSelRule = null;
            if (comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }
            // A selected item that holds no TipsRule leaves the editors enabled but empty.
            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                //实例化当前选中的对象
                currentSelRule = comitem.DataContext as TipsRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Builds the name and ID from the same number so they stay paired. Selecting the new
            // item saves the previous rule and loads this one.
            var rul = new TipsRule();
            string lstp = GetCodeNewID();
            rul.Name = "提醒规则" + lstp;
            rul.ID = "tipsRule" + lstp;
            ReceiveRuleLst.Add(rul);

            ComboBoxItem item = new ComboBoxItem();
            item.Content = rul.Name;
            item.DataContext = rul;
            comRules.Items.Add(item);
            comRules.SelectedItem = item;
        }

        /// <summary>
        /// Returns one more than the largest value Sylib.GetNumberInt gives for the existing names,
        /// or "1" for an empty list. For example, names yielding 1 and 3 give "4", so the rule is
        /// named 提醒规则4 with ID tipsRule4. Gaps left by deletions are not reused.
        /// </summary>
        private string GetCodeNewID()
        {
            var lsts = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                var count = ReceiveRuleLst[i].Name.Length;
                lsts[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }
            return lsts.Count() > 0 ? (lsts.Max() + 1).ToString() : "1";
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Picks the item to select before anything is removed, using counts that still include
            // the selected rule, and prefers the item below. With three rules and index 2
            // selected, bottomIndex 3 is not below Count 3, so index 1 is chosen. Deleting the
            // only rule chooses nothing.
            ComboBoxItem nextItem = null;
            int nexIndex = comRules.SelectedIndex - 1;
            int bottomIndex = comRules.SelectedIndex + 1;
            if (ReceiveRuleLst.Count > bottomIndex)
            {
                nextItem = comRules.Items[bottomIndex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= nexIndex && nexIndex != -1)
            {
                nextItem = comRules.Items[nexIndex] as ComboBoxItem;
            }

            ComboBoxItem item = comRules.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                var ru = item.DataContext as TipsRule;
                // The rule is removed from both the rule list and the combo box so they stay in
                // step.
                ReceiveRuleLst.Remove(ru);
                comRules.Items.Remove(item);
            }
            if (nextItem != null)
            {
                comRules.SelectedItem = nextItem;
            }
        }

        #endregion 规则选择，增加，删除

        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            // Opens the tips mode dialog on the selected rule's Tips settings.
            new DlgTipsMode() { SrcTips = currentSelRule.Tips }.Show();
        }
    }
}
