/*
 * Edits a list of call-activity rules. A combo box picks one rule, and a set of detail controls
 * shows that rule. Loading fills comRules from ReceiveRuleLst, adding a first rule when the list
 * is empty. Each change of selection first writes the detail controls back into the rule selected
 * before, then clears them and loads the newly selected rule. Validation results in ErrorsResults
 * are matched to controls by object-path strings. When a rule is deleted, its results are dropped
 * and the bracketed indexes of later rules' results are shifted down by one. The isSaveCurrent and
 * comitem fields keep reloads from overwriting rules or rebuilding the list.
 */
namespace VALRELIO.Workflow.Designer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using VALRELIO.Workflow.Common.Validators;
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Rules;
    using VALRELIO.Workflow.Process.Tasks;
    using VALRELIO.Workflow.Process.Validators;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Linq;
    using VALRELIO.Workflow.Process;
    using VALRELIO.Runtime.Validation;

    /// <summary>
    /// 中间调用规则
    /// </summary>
    public partial class TabRuleCall : MyTabBasePage
    {
        #region  变量

        /// <summary>
        /// The rule shown in the detail controls. Save, the TextChanged handlers and the dialog
        /// buttons all read or write it.
        /// </summary>
        private CallActivityRule currentSelRule;
        /// <summary>
        /// The last selected combo item. Once it is set, a repeated Loaded event only reselects it
        /// instead of rebuilding the list.
        /// </summary>
        private ComboBoxItem comitem;
        /// <summary>
        /// When false, the next selection change skips the write-back of the detail controls. The
        /// handler then sets it back to true.
        /// </summary>
        private bool isSaveCurrent = true;

        #endregion

        #region 初始化数据
        /// <summary>
        /// 规则集合
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }
   
        /// <summary>
        /// 错误信息结果集
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        #endregion

        /// <summary>
        /// 下拉方式选定的优先级
        /// </summary>
        private List<ComboBoxData> listPriority = new List<ComboBoxData>() {
                new ComboBoxData(){ Name = " ", Value = "0" },
                new ComboBoxData(){ Name = "高", Value = "1" },
                new ComboBoxData(){ Name = "低", Value = "-1" }
            };

        /// <summary>
        /// 窗体构造函数
        /// </summary>
        public TabRuleCall()
        {
            InitializeComponent();
            // Data and validation are loaded on Loaded rather than in the constructor, so
            // ReceiveRuleLst and ErrorsResults can be assigned after construction.
            this.Loaded += ControlRuleStart_Loaded;
         }

        /// <summary>
        /// 无限制校验某一个规则
        /// </summary>
        public void ValidaSelectRule()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // Tab headers are marked first, then the single controls. Both use path-to-control
            // maps built for currentSelRule.
            ValidationTool.ValidaUITab(ErrorsResults, GetDicValidaTab());
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
          }

        public  void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // Results keyed by the rule list's own path concern the list as a whole, so they are
            // shown on comRules. Only the first matching message is used.
            string dgLstRulesErrorPath = ReceiveRuleLst.ObjectPath;
            ValidationResult result = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
            if (result != null)
            {
                ValidationTool.ValidadRuleCombox(this.comRules, result.Message);
            }
          }

        #region  初始化加载数据

        /// <summary>
        /// 窗体加载事件，加载数据和界面校验
        /// 由于Desinger再次展示以前的图形时，完整数据会导致多次加载，
        ///以前的数据不再构造，也会触发此方法现在存储上次的选择对象，再次加载时，填充选择
        /// </summary>
        void ControlRuleStart_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The control has been loaded before, so the rules are already in comRules.
            // Reselecting the remembered item restores the view without adding items again.
            if (comitem != null)
            {
                this.comRules.SelectedItem = comitem;
                return;
            }
            // The selection raised inside LoadData must not write the still-empty controls into a
            // rule.
            isSaveCurrent = false;
            // The detail controls stay disabled until a rule is selected.
            InitDispaly(false, false);
            LoadData();

            // This runs after LoadData so that comRules holds its items when list-level errors are
            // applied.
            ValidaUI();
        }
        private void InitDispaly(bool isEnable, bool isClear)
        {
            ///条件
            this.txtCondition.IsEnabled = isEnable;
            this.btnCondition.IsEnabled = isEnable;
            ////主题
            this.controlTopics.IsEnabled = isEnable;
            this.btnTopics.IsEnabled = isEnable;
            ///内容
            this.controlContent.IsEnabled = isEnable;
            this.btnContent.IsEnabled = isEnable;
            ///优先级
            this.comPriority.IsEnabled = isEnable;
            this.tbControl.IsEnabled = isEnable;
            ///属性
            this.controlGridTaskAttribute.IsEnabled = isEnable;
            ///工作日历
            this.controlCalendar.IsEnabled = isEnable;

            if (isClear)
            {
                // currentSelRule is nulled while the texts are cleared, so the TextChanged
                // handlers return early instead of writing empty topics and content into the rule.
                // It is restored afterwards so that the caller can still save it.
                CallActivityRule keepRule = currentSelRule;
                currentSelRule = null;
                txtCondition.Text = "";
                controlTopics.Text = "";
                comPriority.SelectedItem = null;
                ////仅选中优先级为表达式类型时才有值
                txtPriorExpress.Tag = null;
                txtPriorExpress.Text = "";
                controlContent.Text = "";
                ///紧急程度     
                dgUrger.ReceiveData = null;
                ///属性
                controlGridTaskAttribute.SrcData = null;
                ///工作日历
                controlCalendar.SrcCalendar = null;
                currentSelRule = keepRule;
            }
        }

        /// <summary>
        /// 加载数据，如规则为空，则自动添加一个规则
        /// </summary>
        private void LoadData()
        {
            if (ReceiveRuleLst == null)
            {
                return;
            }
            comRules.Items.Clear();
            if (ReceiveRuleLst.Count <= 0)
            {
                // btnAdd_Click is reused with null arguments. It creates, lists and selects one
                // new rule, so the editor never opens with an empty list.
                btnAdd_Click(null, null);
            }
            else
            {
                foreach (var model in ReceiveRuleLst)
                {
                    ComboBoxItem comItem = new ComboBoxItem();
                    comItem.Content = model.Name;
                    comItem.DataContext = model;
                    // Each item is marked with any errors recorded under its rule's path.
                    ValidationTool.ValidadRuleComboxItem(comItem, ErrorsResults, model.ObjectPath);
                    comRules.Items.Add(comItem);
                }
                // Selecting index 0 raises SelectionChanged, which loads the first rule into the
                // detail controls.
                comRules.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 初始化选中的规则
        /// </summary>
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                // Condition, Topics, Content and Priority are read without null checks, so a
                // selected rule must have all of them.
                this.txtCondition.Text = currentSelRule.Condition.Name == null ? "" : currentSelRule.Condition.Name;
                this.controlTopics.Text = string.IsNullOrEmpty(currentSelRule.Topics.GetValue(""))
                    ? "" : currentSelRule.Topics.GetValue("");
                this.controlContent.Text = string.IsNullOrEmpty(currentSelRule.Content.GetValue(""))
                    ? "" : currentSelRule.Content.GetValue("");
                // "1" maps to index 1 (高) and "-1" to index 2 (低). A null or empty value maps to
                // index 0. Any other value is an expression: its Name is shown, its raw Value is
                // kept in Tag, and index 3 is chosen. SaveCurrent reverses this mapping.
                switch (currentSelRule.Priority.Value)
                {
                    case "1":
                        comPriority.SelectedIndex = 1;
                        break;
                    case "-1":
                        comPriority.SelectedIndex = 2;
                        break;
                    default:
                        if (string.IsNullOrEmpty(currentSelRule.Priority.Value))
                        {
                            comPriority.SelectedIndex = 0;
                        }
                        else
                        {
                            txtPriorExpress.Text = string.IsNullOrEmpty(currentSelRule.Priority.Name)
                             ? "" : currentSelRule.Priority.Name;
                            txtPriorExpress.Tag = currentSelRule.Priority.Value;
                            comPriority.SelectedIndex = 3;
                        }
                        break;
                }

                ///紧急程度     
                dgUrger.ReceiveData = currentSelRule.Urgers;
                ///属性
                controlGridTaskAttribute.SrcData = currentSelRule.PIAttributes;
                ///工作日历
                controlCalendar.SrcCalendar = currentSelRule.Calendar;
            }
        }
        #endregion

        #region 控件初始化
        /// <summary>
        /// 保存当前界面的数据
        /// </summary>
        private bool SaveCurrent()
        {
            // Nothing here sets isSave to false, so callers always get true.
            bool isSave = true;
            if (this.currentSelRule != null)
            {
                ///主题,默认都为中文
                currentSelRule.Topics.SetValue(this.controlTopics.Text, "");
                ///内容,默认都为中文
                currentSelRule.Content.SetValue(this.controlContent.Text, "");

                // SelectedIndex -1 (no selection) matches no case, so Priority is left as it was.
                switch (comPriority.SelectedIndex)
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
                        currentSelRule.Priority.Name = string.IsNullOrEmpty(txtPriorExpress.Text)
                            ? null
                            : txtPriorExpress.Text;
                        currentSelRule.Priority.Value = txtPriorExpress.Tag == null ? null : txtPriorExpress.Tag.ToString();
                        break;
                }
                //对属性进行保存
                controlGridTaskAttribute.Save();
                ///工作日历
                controlCalendar.Save();
            }
            return isSave;
        }

        /// <summary>
        /// 最后窗体的Ok按键时保存传入的数据
        /// </summary>
        public override bool Save()
        {
            // Only the rule currently shown needs saving. The other rules were written back when
            // the selection moved away from them.
            return SaveCurrent();
        }
        #endregion

        #region  常规操作

        /// <summary>
        ///规则分类改变支持是否可修改
        /// </summary>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deleting needs a selected rule.
            btnDel.IsEnabled = comRules.SelectedItem == null ? false : true;
            if (isSaveCurrent)
            {
                // currentSelRule still points to the rule selected before at this point, so the
                // write-back goes to the rule being left, not the new one.
                SaveCurrent();
            }
            isSaveCurrent = true;
            if (comRules.SelectedItem != null)
            {
                // Both branches clear the controls, but only a real selection enables them.
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }
            comitem = comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                //取数据
                currentSelRule = comitem.DataContext as CallActivityRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }
        }

        /// <summary>
        /// 添加规则
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            CallActivityRule model = new CallActivityRule();
            // The code is one more than the largest number GetNumberInt returns for the existing
            // names. Example: results 1 and 3 give "4", which gives the name "执行规则4" and the ID
            // "callActivityRule4".
            string strcode = GetCodeNewID();
            model.Name = "执行规则" + strcode;
            model.ID = "callActivityRule" + strcode;
            ReceiveRuleLst.Add(model);
            ComboBoxItem comItem = new ComboBoxItem();
            comItem.Content = model.Name;
            comItem.DataContext = model;
            comRules.Items.Add(comItem);
            // Selecting the new item raises SelectionChanged, which saves the rule shown before
            // and loads this one.
            comRules.SelectedItem = comItem;
        }
        /// <summary>
        /// 得到当前规则的最新编号，先删后加会出现问题的，因此用数字列表去最大数
        /// </summary>
        private string GetCodeNewID()
        {
            int[] strIntLst = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                int ilenthRule = ReceiveRuleLst[i].Name.Length;
                strIntLst[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);

            }
            string strcodeNew;
            // An empty rule list starts numbering at "1".
            if (strIntLst.Count() <= 0)
            {
                strcodeNew = "1";
            }
            else
            {
                strcodeNew = (strIntLst.Max() + 1).ToString();
            }
            return strcodeNew;
        }

        /// <summary>
        /// 删除当前
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The neighbour to select is picked before anything is removed. Example: with three
            // rules and index 0 selected, item 1 is picked. With index 2 selected, nnext is 3,
            // which is not below the count, so item 1 is picked through nlast. With a single rule,
            // nlast is -1 and nothing is picked.
            ComboBoxItem dlgGules = null;
            int nlast = comRules.SelectedIndex - 1;
            int nnext = comRules.SelectedIndex + 1;
            //在索引范围内，如尾部，则为后面的数据
            if (ReceiveRuleLst.Count > nnext)
            {
                dlgGules = comRules.Items[nnext] as ComboBoxItem;
            }
            else if (ReceiveRuleLst.Count >= nlast && nlast != -1)
            {
                dlgGules = comRules.Items[nlast] as ComboBoxItem;
            }
            var currentRule = comRules.SelectedItem as ComboBoxItem;
            if (currentRule != null)
            {

                CallActivityRule model = currentRule.DataContext as CallActivityRule;
                // Errors are removed and renumbered before the rule leaves the list, because
                // DellErrorInfo bounds its shift loop by ReceiveRuleLst.Count.
                DellErrorInfo(model, comRules.SelectedIndex);
                ReceiveRuleLst.Remove(model);
                comRules.Items.Remove(currentRule);

            }
            if (dlgGules != null)
            {
                // Selecting the neighbour raises SelectionChanged, which loads that rule into the
                // detail controls.
                comRules.SelectedItem = dlgGules;
            }
        }

        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
            {
                return;
            }
            // Matching uses Contains, so results on child objects whose keys hold the rule's path
            // are removed too.
            List<ValidationResult> lstRuleResult = ErrorsResults.Results.Where((item) => { return item.ValidationUri.Key.Contains(delRule.ObjectPath); }).ToList();
            if (lstRuleResult != null)
            {
                foreach (var item in lstRuleResult)
                {
                    ErrorsResults.Results.Remove(item);
                }
            }
            int intDownIndex = DelRuleIndex + 1;

            string parentObjectPath = ReceiveRuleLst.ObjectPath;
            // Example: list path P with three rules and index 0 deleted. i runs from 1 to 3, so
            // keys containing "P[1]" become "P[0]", then "P[2]" becomes "P[1]". Ascending order
            // matters: each key moves to an index the loop has already passed, so nothing is
            // shifted twice.
            for (int i = intDownIndex; i <= ReceiveRuleLst.Count; i++)
            {
                int iUpset = i - 1;
                string downValue = parentObjectPath + "[" + i.ToString() + "]";
                string upValue = parentObjectPath + "[" + iUpset.ToString() + "]";
                List<ValidationResult> lstRuleDownResult = ErrorsResults.Results.Where((upItem) => { return upItem.ValidationUri.Key.Contains(downValue); }).ToList();
                if (lstRuleDownResult != null)
                {
                    foreach (var item in lstRuleDownResult)
                    {
                        ///换行错误信息对应的下标
                        item.ValidationUri.Key = item.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }
        }
        #endregion
        #region 表达式的操作

        private void txtPriorExpress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the expression box switches the priority to expression mode, so SaveCurrent
            // reads Tag and Text.
            this.comPriority.SelectedIndex = 3;
        }
        #endregion

        #region 对内容与主题再次进行重新绑定
        private void controlTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            // Topic and content edits reach the rule as they are typed, without waiting for
            // SaveCurrent. InitDispaly relies on the null check above to stop this while clearing.
            currentSelRule.Topics.SetValue(controlTopics.Text, "");
        }

        private void controlContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            currentSelRule.Content.SetValue(controlContent.Text, "");

        }

        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
            {
                return;
            }
            // The dialog gets the rule's own Condition object. The callback only refreshes the
            // displayed name.
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        private void dialg_DoBackCondition(Condition condition)
        {
            txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();
            // The dialog gets the rule's topic value list and the text box to fill. Text written
            // into that box reaches the rule through controlTopics_TextChanged.
            dialg.SrcExpressionLst = currentSelRule.Topics.Values;
            dialg.TextBoxObject = controlTopics;
            dialg.IsVisbleExpress = true;
            dialg.Show();
        }

        private void btnContent_Click(object sender, RoutedEventArgs e)
        {
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();
            dialg.SrcExpressionLst = currentSelRule.Content.Values;
            dialg.TextBoxObject = controlContent;
            dialg.IsVisbleExpress = true;
            dialg.Show();
        }

        private void btnPriorExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.IsBtnName = true;
            // The dialog gets the rule's Priority. The chosen result comes back through
            // dialog_DoBackExpression, not through this assignment.
            dialog.ExpressionKeyValue = currentSelRule.Priority;
            dialog.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(dialog_DoBackExpression);
            dialog.Show();
        }

        void dialog_DoBackExpression(Expression expression)
        {
            // Tag holds the expression's value and Text holds its display name. Index 3 makes
            // SaveCurrent store both into Priority.
            txtPriorExpress.Tag = expression.Value == null ? "" : expression.Value;
            txtPriorExpress.Text = expression.Name == null ? "" : expression.Name;
            comPriority.SelectedIndex = 3;
        }
        #endregion
        #region  数据有效性校验
        /// <summary>
        /// 取校验的哈希表  true 校验下列配置文件，false不校验
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaTab()
        {
            // Keys are object paths and values are the tab items. ValidationTool uses them to flag
            // a tab whose contents have errors. Example: for rule path R, the urger key is R
            // followed by ProcessPathSeparator and "Urgers".
            Dictionary<string, object> dicProcessEvent = new Dictionary<string, object>();
            //工作日历
            string strValidaObjectPath = currentSelRule.Calendar.ObjectPath;
            dicProcessEvent.Add(strValidaObjectPath, this.tbCalendar);
            ///属性
            strValidaObjectPath = currentSelRule.PIAttributes.ObjectPath;
            dicProcessEvent.Add(strValidaObjectPath, this.tbAttribute);
            ///紧急程度
            strValidaObjectPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Urgers";
            dicProcessEvent.Add(strValidaObjectPath, this.tbUrger);
            return dicProcessEvent;
        }
        /// <summary>
        /// 取校验的哈希表 界面UI上的校验
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // Without a selected rule there are no paths to build, so null is returned.
            if (currentSelRule == null)
            {
                return null;
            }

            Dictionary<string, object> dicProcessEvent = new Dictionary<string, object>();
            //条件
            string strValidaObjectPath = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dicProcessEvent.Add(strValidaObjectPath, this.txtCondition);
            //主题
            strValidaObjectPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Topics";
            dicProcessEvent.Add(strValidaObjectPath, this.controlTopics);
            //内容
            strValidaObjectPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Content";
            dicProcessEvent.Add(strValidaObjectPath, this.controlContent);
            //优先级
            strValidaObjectPath = currentSelRule.ObjectPath + ProcessPath.ProcessPathSeparator + "Priority";
            dicProcessEvent.Add(strValidaObjectPath, this.controlContent);
            return dicProcessEvent;
        }


        #endregion

     }
}
