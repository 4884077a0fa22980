/*
 * Edits the trigger rules of a workflow process in a WPF tab page. A combo box lists the rules,
 * and selecting one loads its fields into text boxes, combo boxes and child editor controls. Each
 * selection change first writes the shown rule back through SaveCurrent, then binds the next, so
 * currentSelRule always names the rule whose values are on screen. Adding gives a rule the next
 * number in its name and ID. Deleting drops that rule's validation errors and shifts the indexed
 * paths of later rules. Validation results set from outside are matched to tabs and controls by
 * the object paths of the selected rule.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using System.Linq;

using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleTrigger : MyTabBasePage
    {
        /// <summary>
        /// The rules shown in comRules. btnAdd_Click and btnDel_Click add to and remove from this
        /// list, so the assigned list is changed in place. It must be set before Loaded for
        /// LoadData to run.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }

        /// <summary>
        /// Validation errors keyed by object path in ValidationUri.Key. When it or its Results is
        /// null, the validation methods return at once. DellErrorInfo removes entries from it and
        /// rewrites their keys.
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// When false, the next comRules selection change skips SaveCurrent once and then sets this
        /// back to true. The first load sets it false so the first selection writes nothing back.
        /// </summary>
        private bool isSaveCurrent = true;
        /// <summary>
        /// Both strings are passed as the second argument to Sylib.CheckTextBoxInputInt, and this
        /// class never reassigns either one.
        /// </summary>
        private string strHarderPersonNum = "";
        private string strFinishRage = "";

        /// <summary>
        /// The rule whose values the controls show. Null means no rule is bound, and the topic and
        /// content TextChanged handlers then return without writing.
        /// </summary>
        private TriggerRule currentSelRule;
        //修改/浏览时指向的节点
        private ComboBoxItem comitem;


        //drop down list context

        private List<ComboBoxData> listPriority = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = " ", Value = "0"}, 
                new ComboBoxData() {Name = "高", Value = "1"},
                new ComboBoxData() {Name = "低", Value = "-1"},
            };
       
        /// <summary>
        /// Each choice list pairs a display Name with the Value stored on the rule. InitalBasicData
        /// binds only the execute-mode and preempt-mode lists.
        /// </summary>
        private List<ComboBoxData> listWhen = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "任务完成", Value = "finish"},
                new ComboBoxData() {Name = "任务中止", Value = "abort"}
            };
        private List<ComboBoxData> listCreateTask = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "不创建任务", Value = "false"},
                new ComboBoxData() {Name = "创建任务", Value = "true"}
            }; 

        private List<ComboBoxData> listSelectMode = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "单人处理", Value = "1"},
                new ComboBoxData() {Name = "多人处理", Value = " "},
                new ComboBoxData() {Name = "不限", Value = "0"}
            };
        /// <summary>
        /// The Values "preempt", "paralle" and "serial" are compared as literal strings in
        /// InitRule, SaveCurrent and cbExecuteMode_SelectionChanged, so a Value changed here must
        /// be changed there too.
        /// </summary>
        private List<ComboBoxData> listExecuteMode = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "抢占", Value = "preempt"},
                new ComboBoxData() {Name = "并行", Value = "paralle"},
                new ComboBoxData() {Name = "顺序", Value = "serial"}
            };
        
        /// <summary>
        /// Index 1 of this list is the default that cbExecuteMode_SelectionChanged picks when the
        /// mode switches to preempt.
        /// </summary>
        private List<ComboBoxData> listPreemptMode = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "打开时", Value = "open"},
                new ComboBoxData() {Name = "执行时", Value = "execute"}
            };

        private List<ComboBoxData> listAllocMode = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "共同分配", Value = "together"},
                new ComboBoxData() {Name = "独立分配", Value = "alone"}
            };

        private List<ComboBoxData> listOpenAction = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "标准", Value = "standard"},
                new ComboBoxData() {Name = "自动流转", Value = "advance"},
                new ComboBoxData() {Name = "自动完成", Value = "finish"}
            };

        private List<ComboBoxData> listFinishMode = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "全部完成", Value = "all"},
                new ComboBoxData() {Name = "设置完成率", Value = "select"}
            };

        private List<ComboBoxData> listImportant = new List<ComboBoxData>()
            {
                new ComboBoxData() {Name = "重要", Value = "2"}, 
                new ComboBoxData() {Name = "普通", Value = "1"},
                new ComboBoxData() {Name = "不重要", Value = "0"},
            };

        /// <summary>
        /// Data loading waits for Loaded, because ReceiveRuleLst and ErrorsResults can only be set
        /// after the constructor returns.
        /// </summary>
        public TabRuleTrigger()
        {
            InitializeComponent();
            Loaded += ControlUserTaskRuleExecution_Loaded;
        }

        /// <summary>
        /// Shows the errors of the selected rule. Tabs and single controls are marked through
        /// path-to-control dictionaries built from currentSelRule, and the results are then handed
        /// to the child controls. Runs after InitRule on every selection that binds a rule.
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
            controlGridHandler.ErrorsResults = ErrorsResults;
            controlGridHandler.ValidaUI();
            controlGridTaskAttribute.ErrorsResults = ErrorsResults;
            ControlOperate.ErrorsResults = ErrorsResults;
            ControlOperate.ValidaUI();
        }

        /// <summary>
        /// List-level check. It takes the first error whose key equals the rule list's own path
        /// exactly and marks comRules with its message. Errors inside single rules are marked per
        /// item in LoadData.
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;

            string dgLstRulesErrorPath = this.ReceiveRuleLst.ObjectPath;
            ValidationResult subError = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
            if (subError != null)
            {
                ValidationTool.ValidadRuleCombox(comRules, subError.Message);
            }     
        }
       
        /// <summary>
        /// isEnable turns editing on or off. isClear empties the controls, so values from the
        /// previous rule do not stay on screen when InitRule leaves a control alone. For example,
        /// cbPreemptMode is only set for preempt rules.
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
            this.controlUI.IsEnabled = isEnable;
            this.cbPrior.IsEnabled = isEnable;
            this.tbControl.IsEnabled = isEnable;
            this.controlGridTaskAttribute.IsEnabled = isEnable;
            this.btnTipsMode.IsEnabled = isEnable;
            this.controlCalendar.IsEnabled = isEnable;
            this.controlGridHandler.IsEnabled = isEnable;
            this.ControlOperate.IsEnabled = isEnable;
            this.ckToLock.IsEnabled = isEnable;

            if (isClear)
            {
                txtCondition.Text = "";
                this.txtlTopics.Text = "";
                this.txtContent.Text = "";

                this.cbExecuteMode.SelectedItem = null;
                this.cbPreemptMode.SelectedItem = null;
                this.cbfinishRage.SelectedItem = null;
                this.controlUI.ReceiveUI = null;
                this.cbPrior.SelectedItem = null;
                // Tag holds the priority expression's Value and Text holds its Name. Both are
                // cleared together because SaveCurrent reads both for index 3.
                txtPriorExpress.Tag = null;
                this.txtPriorExpress.Text = "";
                this.controlGridTaskAttribute.AttributeGrid.ItemsSource = null;
                this.controlCalendar.SrcCalendar = null;
                this.controlGridHandler.OrgGrid.ItemsSource = null;
                this.ControlOperate.SrcOperatelst = null;
                this.ControlApproval.Approval = null;
                this.ckToLock.IsChecked = false;
            }
        }

        /// <summary>
        /// When comitem is set, an earlier load has already filled comRules, so only that selection
        /// is restored and the list is not rebuilt.
        /// </summary>
        void ControlUserTaskRuleExecution_Loaded(object sender, RoutedEventArgs e)
        {
            InitalBasicData();
            if (comitem != null)//"规则"选项卡下切换节点
            {
                comRules.SelectedItem = comitem;
                return;
            }
            else  //第一次加载（切换）
            {
                // First load: no rule is bound yet, so the controls stay disabled and the first
                // selection change skips saving.
                isSaveCurrent = false;
                InitDispaly(false, false);
            }

            // Without a rule list nothing is loaded and the controls stay disabled.
            if (ReceiveRuleLst == null) return;
            LoadData();
            ValidaUI();
        }

        /// <summary>
        /// Binds the two mode combo boxes once, guarded by a null ItemsSource, so later Loaded
        /// events keep their selections. SelectedIndex -1 leaves them empty.
        /// </summary>
        private void InitalBasicData()
        {
            if (cbExecuteMode.ItemsSource == null)
            {
                this.cbExecuteMode.DisplayMemberPath = "Name";
                this.cbExecuteMode.ItemsSource = this.listExecuteMode;
                this.cbExecuteMode.SelectedIndex = -1;//实例化的时候
            }
            if (cbPreemptMode.ItemsSource == null)
            {
                this.cbPreemptMode.DisplayMemberPath = "Name";
                this.cbPreemptMode.ItemsSource = this.listPreemptMode;
                this.cbPreemptMode.SelectedIndex = -1;//实例化的时候
            }
        }
        
        /// <summary>
        /// Rebuilds comRules from ReceiveRuleLst, with each item carrying its rule in DataContext
        /// for the selection and delete handlers. An empty list gets a first rule through
        /// btnAdd_Click, which also selects it. Otherwise, selecting index 0 raises
        /// comRules_SelectionChanged, which binds the rule.
        /// </summary>
        private void LoadData()
        {
            comRules.Items.Clear();
            if (ReceiveRuleLst.Count <= 0)
            {
                btnAdd_Click(null, null);
                return;
            }

            foreach (var subRule in ReceiveRuleLst)
            {
                var com = new ComboBoxItem { Content = subRule.Name, DataContext = subRule };
                // Marks this item when ErrorsResults holds errors under the rule's own ObjectPath.
                ValidationTool.ValidadRuleComboxItem(com, this.ErrorsResults, subRule.ObjectPath);
                comRules.Items.Add(com);
            }
            comRules.SelectedIndex = 0;
        }

        /// <summary>
        /// Copies currentSelRule into the controls. Topics and Content are read with the same key
        /// argument that SaveCurrent and the TextChanged handlers write with.
        /// </summary>
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;
                this.txtlTopics.Text = currentSelRule.Topics.GetValue("") == null ? "" : currentSelRule.Topics.GetValue("");
                this.txtContent.Text = currentSelRule.Content.GetValue("") == null ? "" : currentSelRule.Content.GetValue("");

                // Setting this raises cbExecuteMode_SelectionChanged, which shows the matching
                // panel and applies default sub-choices. InitDispaly cleared the box first, so the
                // event fires whenever a match exists. The switch below then overwrites those
                // defaults with the rule's stored values, which is why it must come after.
                this.cbExecuteMode.SelectedItem = this.listExecuteMode.FirstOrDefault(p => p.Value == currentSelRule.ExecuteMode);
                controlUI.ReceiveUI = currentSelRule.UI;
                switch (currentSelRule.ExecuteMode)
                {
                        //抢占
                    case "preempt":
                        this.cbPreemptMode.SelectedItem = this.listPreemptMode.FirstOrDefault(p => p.Value == currentSelRule.PreemptMode);
                        break;
                        //并行
                    case "paralle":
                        // FinishRage is compared as a string. 100 selects index 0, and any other
                        // value, for example 60, selects index 1 and puts "60" into txtfinishRage.
                        string strParaleRage = currentSelRule.FinishRage.ToString();
                        switch (strParaleRage)  
                        {
                                //全部完成
                            case "100":
                                this.cbfinishRage.SelectedIndex = 0;
                                break;
                                //设置完成率
                            default: 
                                this.cbfinishRage.SelectedIndex = 1;
                                this.txtfinishRage.Text = string.IsNullOrEmpty(currentSelRule.FinishRage.ToString()) ? "" : currentSelRule.FinishRage.ToString();
                                break;
                        }
                        break;
                }

                // Priority.Value "1" selects index 1 and "-1" selects index 2. Null or empty
                // selects index 0. Any other value is treated as an expression: its Name goes into
                // txtPriorExpress, its Value into Tag, and index 3 is selected.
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

                // The child controls get the rule's own sub-objects, and their Save calls in
                // SaveCurrent write back into those objects.
                controlGridTaskAttribute.SrcData = currentSelRule.TaskAttributes;

                controlGridHandler.InitData(currentSelRule.Executors,currentSelRule.ExecutorRanges);
                ControlOperate.SrcOperatelst = currentSelRule.Operates;

                controlCalendar.SrcCalendar = currentSelRule.Calendar;
                ControlApproval.Approval = currentSelRule.Approval;
                ckToLock.IsChecked = currentSelRule.Lock;
            }
        }
        
        /// <summary>
        /// Writes the controls back into currentSelRule. It runs from comRules_SelectionChanged
        /// before another rule is bound, and from Save. The result is true on every path.
        /// </summary>
        private bool SaveCurrent()
        {
            bool isOk = true;
            if (currentSelRule != null)
            {
                currentSelRule.Topics.SetValue(txtlTopics.Text, "");
                currentSelRule.Content.SetValue(txtContent.Text, "");
                if (cbExecuteMode.SelectedItem != null)
                {
                    currentSelRule.ExecuteMode = ((ComboBoxData)cbExecuteMode.SelectedItem).Value;
                }

                // Mode-dependent fields. "paralle" sets FinishRage and clears PreemptMode.
                // "preempt" sets PreemptMode and sets FinishRage to 0. Any other mode, such as
                // "serial", leaves both as they were.
                switch (currentSelRule.ExecuteMode)
                {
                        //并行时的相关参数值
                    case "paralle":
                        // The selected index is compared as a string. "0" stores 100. Any other
                        // index, including -1 when nothing is chosen, reads txtfinishRage: empty
                        // text stores 100, and "75" stores 75 through int.Parse.
                        string strSelRangeValue = cbfinishRage.SelectedIndex.ToString();
                        switch (strSelRangeValue)
                        {
                                //全部完成
                            case "0":
                                currentSelRule.FinishRage = 100;
                                break;
                                //设置完成率
                            default:
                                currentSelRule.FinishRage = txtfinishRage.Text == "" ? 100 : int.Parse(txtfinishRage.Text);
                                break;
                        }
                        currentSelRule.PreemptMode = null;
                        break;
                        //抢占时的相关参数值
                    case "preempt":
                        if (cbPreemptMode.SelectedItem != null)
                        {
                            currentSelRule.PreemptMode = ((ComboBoxData)cbPreemptMode.SelectedItem).Value;
                        }
                        currentSelRule.FinishRage = 0;
                        break;
                }

                // This mirrors the index mapping in InitRule. Index 3 takes Name from the text box
                // and Value from Tag. Index -1 leaves Priority unchanged.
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
                        currentSelRule.Priority.Name = string.IsNullOrEmpty(this.txtPriorExpress.Text) ? null : this.txtPriorExpress.Text;
                        currentSelRule.Priority.Value = this.txtPriorExpress.Tag == null ? null : this.txtPriorExpress.Tag.ToString();
                        break;
                }

                // Each child control saves into the sub-object that InitRule handed it.
                this.controlGridTaskAttribute.Save();
                this.controlGridHandler.Save();
                this.ControlOperate.Save();
                this.controlCalendar.Save();
                this.ControlApproval.Save();
                currentSelRule.Lock = ckToLock.IsChecked.Value;
            }
            return isOk;
        }

        /// <summary>
        /// Saves only the rule on screen. Other rules were written when the selection left them.
        /// Returns true on every path.
        /// </summary>
        public override bool Save()
        {
            bool isOk = true;
            SaveCurrent();
            return isOk;
        }
        /// <summary>
        /// Also called by LoadData with null arguments for an empty list. Selecting the new item
        /// raises comRules_SelectionChanged, which saves the previous rule and binds this one. If
        /// the highest number found is 3, the new name ends in "4" and the ID is "triggerRule4".
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var newRule = new TriggerRule();
            string newID = GetCodeNewID();
            newRule.Name = "申请规则" + newID;
            newRule.ID = "triggerRule" + newID;
            this.ReceiveRuleLst.Add(newRule);

            var rule = new ComboBoxItem { Content = newRule.Name, DataContext = newRule };
            comRules.Items.Add(rule);
            comRules.SelectedItem = rule;
        }
        /// <summary>
        /// Takes the maximum of the numbers that Sylib.GetNumberInt returns for each rule name and
        /// adds one. An empty list gives "1", and results 2 and 5 give "6".
        /// </summary>
        private string GetCodeNewID()
        {
            int[] code = new int[this.ReceiveRuleLst.Count];
            for (int i = 0; i < this.ReceiveRuleLst.Count; i++)
            {
                int len = this.ReceiveRuleLst[i].Name.Length;
                code[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }

            string NewID = "";
            if (code.Count() <= 0)
            {
                NewID = "1";
            }
            else
            {
                NewID = (code.Max() + 1).ToString();
            }

            return NewID;
        }
        /// <summary>
        /// Chooses the item to select after removal: the next one if the list extends past the
        /// selected index, otherwise the previous one. With three rules, deleting index 1 picks
        /// index 2, and deleting index 2 picks index 1. Deleting the only rule picks nothing, and
        /// the controls are then disabled.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            ComboBoxItem selItem = null;
            int beforIndex = this.comRules.SelectedIndex - 1;
            int afterIndex = this.comRules.SelectedIndex + 1;
            if (this.ReceiveRuleLst.Count > afterIndex)
            {
                selItem = this.comRules.Items[afterIndex] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= beforIndex && beforIndex != -1)
            {
                selItem = this.comRules.Items[beforIndex] as ComboBoxItem;
            }

            var comItemSel = comRules.SelectedItem as ComboBoxItem;
            if (comItemSel != null)
            {
                var removeRule = comItemSel.DataContext as TriggerRule;
                // Errors are cleaned up before removal, while the index and ReceiveRuleLst.Count
                // still describe the list as it was.
                DellErrorInfo(removeRule, comRules.SelectedIndex);
                this.ReceiveRuleLst.Remove(removeRule);
                comRules.Items.Remove(comItemSel);
            }

            if (selItem != null)
            {
                this.comRules.SelectedItem = selItem;
            }
        }
        /// <summary>
        /// 删除规则时，同时将该后继规则对应错误路径的名称改变
        /// </summary>
        /// <param name="delRule"></param>
        /// <param name="DelRuleIndex"></param>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
                return;
            // Every error whose key contains the deleted rule's path is dropped, including errors
            // of its nested objects.
            var delList = ErrorsResults.Results.Where(item=> item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (delList != null)
            {
                foreach (var itemError in delList)
                {
                    ErrorsResults.Results.Remove(itemError);
                }
            }
            // Moves the error keys of later rules down one index. With path P, four rules and
            // index 1 deleted, the loop rewrites "P[2]" to "P[1]", then "P[3]" to "P[2]", then
            // "P[4]" to "P[3]". The ascending order matters: a key renamed in one step no longer
            // holds the text the next step searches for, so nothing is shifted twice.
            int downRuleIndex = DelRuleIndex + 1;
            string ruleObjPath = ReceiveRuleLst.ObjectPath; //Process/rules
            
            for (; downRuleIndex <= ReceiveRuleLst.Count; downRuleIndex++)
            {
                int furIndex = downRuleIndex - 1;
                string downValue = ruleObjPath + "[" + downRuleIndex + "]";
                string furValue = ruleObjPath + "[" + furIndex + "]";

                var upList = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (upList != null)
                {
                    foreach (var itemError in upList)
                    {
                        itemError.ValidationUri.Key = itemError.ValidationUri.Key.Replace(downValue, furValue);
                    }
                }   
            }
        }

        /// <summary>
        /// Order matters here. The previous rule is saved first, and then currentSelRule is set to
        /// null before InitDispaly clears the text boxes. Otherwise the TextChanged handlers fired
        /// by clearing would write empty text into a rule. Only after that is the new rule bound,
        /// loaded and validated.
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //无规则时删除按钮也无效
            this.btnDel.IsEnabled = this.comRules.SelectedItem == null ? false : true;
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

            // Remembered so that a later Loaded event restores this selection instead of
            // rebuilding the list.
            comitem = comRules.SelectedItem as ComboBoxItem;
            //选中非空节点
            if (comitem != null)
            {
                //dataContext of comItem
                currentSelRule = comitem.DataContext as TriggerRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }
        
        #region TextChanged
        /// <summary>
        /// Writes the topic into the rule on every keystroke. The null guard skips writes while the
        /// controls are being cleared.
        /// </summary>
        private void txtlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null) return;
            currentSelRule.Topics.SetValue(txtlTopics.Text, "");
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null) return;
            currentSelRule.Content.SetValue(txtContent.Text, "");
        }

        
        /// <summary>
        /// Hides both sub-panels, then shows the one for the chosen mode; "serial" shows neither. A
        /// null selection, as after InitDispaly clears the box, leaves visibility unchanged.
        /// </summary>
        private void cbExecuteMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbExecuteMode = sender as ComboBox;
            ComboBoxData data = cbExecuteMode.SelectedItem as ComboBoxData;
            if (data != null)
            {
                this.gdPreempt.Visibility = Visibility.Collapsed;
                this.gdFinishRage.Visibility = Visibility.Collapsed;


                switch (data.Value)
                {
                    case "preempt":
                        this.gdPreempt.Visibility = Visibility.Visible;
                        this.cbPreemptMode.SelectedIndex = 1;
                        break;
                    case "paralle":
                        this.gdFinishRage.Visibility = Visibility.Visible;
                        this.cbfinishRage.SelectedIndex = 0;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        #region Button_Click 
        /// <summary>
        /// The dialog gets the rule's Condition object itself. The callback only refreshes
        /// txtCondition from the Condition it returns, and SaveCurrent never writes the condition.
        /// </summary>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null) return;
            var dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        void dialg_DoBackCondition(Condition condition)
        {
            this.txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }


        /// <summary>
        /// The dialog gets the rule's Topics value collection and the text box to refresh.
        /// InitDispaly disables this button when no rule is selected.
        /// </summary>
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            var dialg = new DlgLanguageSetDialog();
            dialg.SrcExpressionLst = currentSelRule.Topics.Values;
            dialg.TextBoxObject = this.txtlTopics;
            dialg.IsVisbleExpress = true;
            dialg.Show();
        }
        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            var dialg = new DlgLanguageSetDialog();
            dialg.SrcExpressionLst = currentSelRule.Content.Values;
            dialg.TextBoxObject = this.txtContent;
            dialg.IsVisbleExpress = true;
            dialg.Show();
        }
        #endregion

        #region TextChanged
        /// <summary>
        /// Clicking the expression text switches the priority to the expression entry, index 3, so
        /// SaveCurrent reads the expression.
        /// </summary>
        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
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
        /// Empty text is stored as an empty name, never null.
        /// </summary>
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if (string.IsNullOrEmpty(txt.Text))
            {
                currentSelRule.Name = "";
            }
            else
            {
                currentSelRule.Name = txt.Text;
            }
        }
        #endregion

        #region btnPriorExpress_Click 
        /// <summary>
        /// The dialog gets the rule's Priority object. The callback keeps the result in the text
        /// box and Tag, where SaveCurrent picks it up for index 3.
        /// </summary>
        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            dialog.ExpressionKeyValue = currentSelRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        void dialog_DoBackExpression(Expression expression)
        {
            // A null Value becomes "" in Tag, and SaveCurrent then stores "" as Priority.Value.
            // InitRule later maps that to index 0.
            txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            this.txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            this.cbPrior.SelectedIndex = 3;
        }
        #endregion

        #region Tips 提示信息设置

        /// <summary>
        /// The dialog gets the rule's Tips object.
        /// </summary>
        private void btnTipsMode_Click(object sender, RoutedEventArgs e)
        {
            var dialg = new DlgTipsMode();
            dialg.SrcTips = currentSelRule.Tips;
            dialg.Show();
        }

        #endregion

        /// <summary>
        /// Maps error paths to the tab items that hold each field, so ValidaUITab can mark a tab.
        /// Keys are either the rule path plus the separator plus a property name, or a sub-object's
        /// own ObjectPath. Returns null with no selected rule.
        /// </summary>
        private Dictionary<string, object> GetDicValidaTab()
        {
            if (currentSelRule == null) return null;
            var dic = new Dictionary<string, object>();
            string tip = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecutorRanges";
            dic.Add(tip.Trim(), titiHandler);

            tip = currentSelRule.Calendar.ObjectPath;
            dic.Add(tip.Trim(), tiTimeLimit);

            tip = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "TaskAttributes";
            dic.Add(tip.Trim(), tiTaskProperty);

            tip = currentSelRule.Operates.ObjectPath;
            dic.Add(tip.Trim(), tiOperate);

            tip = currentSelRule.Approval.ObjectPath;
            dic.Add(tip, this.tiApproval);

            return dic;
        }

        /// <summary>
        /// Maps error paths to single controls for ValidaEelement. The Tips key is built from the
        /// Calendar's path, and the condition key from the Condition path plus "Value".
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            if (currentSelRule == null) return null;
            var dic = new Dictionary<string, object>();

            string uriTrigger = currentSelRule.Calendar.ObjectPath + ProcessPath.ProcessPathSeparator + "Tips";
            dic.Add(uriTrigger, this.btnTipsMode);

            uriTrigger = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dic.Add(uriTrigger, this.txtCondition);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            dic.Add(uriTrigger, txtlTopics);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Content";
            dic.Add(uriTrigger, this.txtContent);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Priority";
            dic.Add(uriTrigger, this.cbPrior);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "ExecuteMode";
            dic.Add(uriTrigger, this.cbExecuteMode);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "PreemptMode";
            dic.Add(uriTrigger, this.cbPreemptMode);

            uriTrigger = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "FinishRage";
            dic.Add(uriTrigger, this.cbfinishRage);

            uriTrigger = currentSelRule.ExecutorRanges.ObjectPath;
            dic.Add(uriTrigger, controlGridHandler.OrgGrid);

            return dic;
        }
    }
}
