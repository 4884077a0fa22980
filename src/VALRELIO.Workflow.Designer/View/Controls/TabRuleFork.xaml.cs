/*
 * Edits the fork rules of one unit. comRules lists the rules in ReceiveRuleLst, and the selected
 * rule's condition name is shown beside a grid with one row per output flow of SrcUnit, whose Must
 * flag says whether the rule includes that flow. Moving to another rule, or calling Save, writes
 * the checked rows back into the rule being left. ReceiveRuleLst, SrcUnit and ErrorsResults are
 * expected to be set before the page loads. Results in ErrorsResults are matched to controls by
 * object path, and deleting a rule removes its results and renumbers the paths of the rules after
 * it.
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
using VALRELIO.Workflow.Process;
using VALRELIO.Runtime.Validation;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Designer.WFProvider;

using System.Windows.Controls.Primitives;
using System.ComponentModel;
using VALRELIO.Workflow.Common.Validators;
using System.Windows.Browser;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleFork : MyTabBasePage
    {
        /// <summary>
        /// 当前选择的规则
        /// </summary>
        private ForkRule currentSelRule;

        #region Properties

        /// <summary>
        /// 源节点
        /// </summary>
        private Unit _srcUnit;

        /// <summary>
        /// 获取或设置源节点
        /// </summary>
        public Unit SrcUnit
        {
            get { return _srcUnit; }
            set { _srcUnit = value; }
        }

        /// <summary>
        /// The rules shown in comRules; adding and deleting rules change this list directly, and
        /// per-rule error keys are built from its ObjectPath plus an index in brackets.
        /// </summary>
        public ProcessList<Rule> ReceiveRuleLst { get; set; }

        public ProcessValidationResults ErrorsResults { get; set; }
        #endregion
        /// <summary>
        /// 保存流通信息，用于数据源绑定
        /// </summary>
        private List<ForkFlow> forkFlowLst = new List<ForkFlow>();

        /// <summary>
        /// When false, the next selection change skips SaveCurrent. Loaded clears the flag before
        /// filling comRules so that the first selection writes nothing back, and the selection
        /// handler sets it to true again.
        /// </summary>
        private bool isSaveCurrent = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        public TabRuleFork()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ControlForkRule_Loaded);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlForkRule_Loaded(object sender, RoutedEventArgs e)
        {
            //如果证明当前选择的是该类型的规则
            if (comitem != null)
            {
                // comitem is only non-null once a rule has been selected, so a later Loaded
                // reselects that rule instead of reloading the list.
                comRules.SelectedItem = comitem;
                return;
            }
            //这一步是为了不保存初始化值
            isSaveCurrent = false;
            // The editors stay disabled until a rule is selected.
            InitDispaly(false, false);
            //如果没传递进来规则集合
            if (this.ReceiveRuleLst == null)
                return;

            // LoadData selects a rule, which drives comRules_SelectionChanged; ValidaUI then marks
            // errors on the rule list as a whole.
            LoadData();

            ValidaUI();
        }
        /// <summary>
        /// 初始化_rule集合
        /// </summary>
        private void LoadData()
        {
            //先把集合的值清空
            comRules.Items.Clear();
            //然后给他重新赋值
            if (ReceiveRuleLst.Count <= 0)
            {
                // An empty list gets one new rule straight away, so there is always a rule to
                // edit.
                btnAdd_Click(null, null);
            }
            else
            {
                foreach (Rule item in ReceiveRuleLst)
                {
                    // This local comitem hides the field of the same name; the field is only set
                    // in comRules_SelectionChanged.
                    ComboBoxItem comitem = new ComboBoxItem();
                    comitem.Content = item.Name;
                    // The rule is kept as DataContext; the selection and delete handlers read it
                    // back from there.
                    comitem.DataContext = item;
                    // The rule's ObjectPath is passed so the item can be marked with that rule's
                    // results from ErrorsResults.
                    ValidationTool.ValidadRuleComboxItem(comitem, ErrorsResults, item.ObjectPath);
                    comRules.Items.Add(comitem);
                }
                //选择第一个
                comRules.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 初始化选择_rule集合的规则
        /// </summary>
        private void InitRule()
        {
            // Condition must not be null, because its Name is read directly.
            if (currentSelRule != null)
            {
                //转移条件
                this.controlCondition.Text = string.IsNullOrEmpty(currentSelRule.Condition.Name) ? "" : currentSelRule.Condition.Name;
                //转移流
                InitalforkDgTransition();
            }
        }
        #region 保存

        /// <summary>
        /// The combo item of the selected rule, set by comRules_SelectionChanged;
        /// ControlForkRule_Loaded uses it to tell a first load from a later one.
        /// </summary>
        private ComboBoxItem comitem = null;
        /// <summary>
        /// 返回一个 true或 false,表示是否保存选择的正确性
        /// 判断是否设置了转出连线，且只能选择一个规则
        /// </summary>
        /// <returns></returns>
        private bool SaveCurrent()
        {
            //判断是否为转出连线
            bool isTruth = true;

            //保存当前条件与转出连接
            if (currentSelRule != null)
            {
                //保存转出连接
                this.SaveForkFlow();
            }
            // Always true, because nothing in this method sets isTruth to false.
            return isTruth;
        }

        /// <summary>
        /// 保存转出连线
        /// </summary>
        private void SaveForkFlow()
        {
            // The rule's flows are rebuilt from scratch: the list is cleared, then each checked
            // row is added unless a flow with the same UnitID is already present. Unticking a row
            // therefore removes that flow. The row objects themselves are placed into the rule.
            currentSelRule.Flows.Clear();

            foreach (ForkFlow item in forkFlowLst)
            {
                if (item.Must)
                {
                    ForkFlow flow = currentSelRule.Flows.FirstOrDefault(p => p.UnitID == item.UnitID);
                    if (flow == null)
                        currentSelRule.Flows.Add(item);
                }
            }
        }
 
        /// <summary>
        /// Writes the selected rule's checked flows back and always reports success. Rules that are
        /// not selected were already saved when the selection left them.
        /// </summary>
        public override bool Save()
        {
            bool isSave = true;

            //先保存当前选择的数据
            SaveCurrent();
            return isSave;



        }

        #endregion
        #region Init Ui
        /// <summary>
        /// 初始化转出连线列表
        /// </summary>
        private void InitalforkDgTransition()
        {
            // Nothing is rebuilt when no rule is selected or SrcUnit has no outgoing flows.
            // SrcUnit must be set, because its OutputFlows is read here.
            if (currentSelRule == null || this.SrcUnit.OutputFlows.Count() <= 0)
                return;

            // The rows must exist before InitForkFlowSource marks them. For example, outputs to
            // units A, B and C with the rule's Flows holding B give rows A, B and C with only B
            // checked.
            SetForkFlowSource();

            InitForkFlowSource();

            // forkFlowLst is the same list object each time, so the source is cleared before being
            // set again to make the grid show the new rows.
            this.dgForkFlow.ItemsSource = null;
            this.dgForkFlow.ItemsSource = forkFlowLst;
        }

        /// <summary>
        /// 初始化转出连线的选择状态
        /// </summary>
        private void InitForkFlowSource()
        {
            foreach (ForkFlow item in currentSelRule.Flows)
            {
                // Rows are matched by UnitID. A saved flow whose unit is not among SrcUnit's
                // outputs has no row, so the next save drops it.
                ForkFlow flow = forkFlowLst.FirstOrDefault(p => p.UnitID == item.UnitID);
                if (flow != null)
                    flow.Must = true;
            }
        }

        /// <summary>
        /// 设置转出连线的数据源
        /// </summary>
        private void SetForkFlowSource()
        {
            // New row objects are created each time, so rows already placed into a rule's Flows by
            // an earlier save are not changed here.
            forkFlowLst.Clear();
            foreach (SequenceFlow flow in SrcUnit.OutputFlows)
            {
                ForkFlow item = new ForkFlow();
                item.Must = false;
                item.Unit = flow.Target;
                forkFlowLst.Add(item);
            }
        }
        #endregion
        #region 校验规则
        /// <summary>
        /// 校验选择的规则
        /// </summary>
        public void ValidaSelectRule()
        {
            //如果错误为null  或者 需要验证的为null
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // The dictionary maps error keys to the controls that display them. GetDicValidaUI
            // returns null when no rule is selected; this method is only called after
            // currentSelRule has been set.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }
        /// <summary>
        /// 校验UI
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
            {
                return;
            }

            // The list-level error is looked up by exact key, and only the first matching result
            // is shown on comRules.
            string dgLstRulesErrorPath = this.ReceiveRuleLst.ObjectPath;

            ValidationResult result = this.ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);

            if (result != null)
            {
                ValidationTool.ValidadRuleCombox(this.comRules, result.Message);
            }
        }

        #endregion
        #region 事件
        /// <summary>
        /// 初始化显示
        /// </summary>
        private void InitDispaly(bool isEnable,bool isClear)
        {
            // isEnable switches the editors on or off. isClear also empties the condition text and
            // the flow grid, which the selection handler does on every change before loading the
            // new rule.
            this.btnCondition.IsEnabled = isEnable;
            this.controlCondition.IsEnabled = isEnable;
            this.dgForkFlow.IsEnabled = isEnable;
            if (isClear)
            {
                this.controlCondition.Text = "";
                this.dgForkFlow.ItemsSource = null;
            }
        }

        /// <summary>
        /// 设置转移条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            //如果没选择工作项
            if (currentSelRule == null)
                return;
            //创建对话框
            DlgEasyExpress dialg = new DlgEasyExpress();
            //回调返回转换器
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            //设置转移条件
            dialg.SrcCondition = currentSelRule.Condition;
            // The rule's Condition object is passed as SrcCondition. dialg_DoBackCondition later
            // refreshes only the text box from the condition the dialog returns.
            dialg.Show();
        }

        /// <summary>
        /// 设置转移条件
        /// </summary>
        /// <param name="condition"></param>
        void dialg_DoBackCondition(Condition condition)
        {
            //转移条件
            this.controlCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// 返回验证的字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            if (currentSelRule == null)
                return null;

            Dictionary<string, object> dic = new Dictionary<string, object>();

            // The condition's error key is its ObjectPath, then ProcessPath.ProcessPathSeparator,
            // then "Value", and it is shown on controlCondition. Errors keyed to the rule's Flows
            // list go to dgForkFlow.
            string condition = currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";


            dic.Add(condition, controlCondition);

            string flow = currentSelRule.Flows.ObjectPath;

            dic.Add(flow, dgForkFlow);

            return dic;
        }

        /// <summary>
        /// 增加_rule规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            //创建一个forkrule
            ForkRule forkrule = new ForkRule();
            // The name is numbered from the current count, so with two rules the new one gets the
            // prefix followed by 3. The ID is a new GUID string.
            int ID = this.ReceiveRuleLst.Count + 1;
            forkrule.Name = "分支规则" + ID;
            forkrule.ID = Guid.NewGuid().ToString();
            this.ReceiveRuleLst.Add(forkrule);
            //把这个forkrule加到集合
            ComboBoxItem comitem = new ComboBoxItem();
            comitem.Content = forkrule.Name;
            comitem.DataContext = forkrule;
            // Selecting the new item raises comRules_SelectionChanged, which saves the rule being
            // left and shows the new one.
            this.comRules.Items.Add(comitem);

            //设置规则集combox的选择项
            this.comRules.SelectedItem = comitem;
        }

        /// <summary>
        /// 获得一个新的ID
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {
            // A number is taken from every rule name with Sylib.GetNumberInt, and the largest plus
            // one is returned as a string, or "1" when there are no rules. For example, numbers 1
            // and 4 give "5".
            int[] _rule = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                int _RuleLength = ReceiveRuleLst[i].Name.Length;
                _rule[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }

            string Max = _rule.Count() > 0 ? (_rule.Max() + 1).ToString() : "1";
            return Max;
        }

        /// <summary>
        /// 删除_rule规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            ComboBoxItem selectindex = null;//删除后要选择的项
            int tindex = comRules.SelectedIndex - 1;//当前选择项的上
            int bindex = comRules.SelectedIndex + 1;//当前选择项的下
            // The next item is preferred, otherwise the previous one; the bounds come from
            // ReceiveRuleLst.Count, so list and combo items are expected to match in order and
            // count. With three rules and index 2 selected, bindex 3 is not below 3 and item 1 is
            // chosen. With a single rule neither case applies and nothing is selected afterwards.
            if (this.ReceiveRuleLst.Count > bindex)
                selectindex = comRules.Items[bindex] as ComboBoxItem;
            else if (this.ReceiveRuleLst.Count >= tindex && tindex != -1)
                selectindex = comRules.Items[tindex] as ComboBoxItem;

            ComboBoxItem selecter = comRules.SelectedItem as ComboBoxItem;
            //然后判断是否有选择的data
            if (selecter != null)
            {
                // Errors are removed and renumbered before the rule leaves the list, because
                // DellErrorInfo uses the list's current Count and the deleted rule's ObjectPath.
                ForkRule delRule = (selecter.DataContext) as ForkRule;//删除的规则
                //删除该规则的所有报错
                DellErrorInfo(delRule, comRules.SelectedIndex);
                //先删除data集合中的数据
                this.ReceiveRuleLst.Remove(delRule);
                //再删除规则集中可视化的数据
                this.comRules.Items.Remove(selecter);
            }
            if (selectindex != null)
                this.comRules.SelectedItem = selectindex;
        }

        /// <summary>
        /// 删除Rule中的ErrorInfo
        /// </summary>
        /// <param name="delRule">删除的规则</param>
        /// <param name="DelRuleIndex">删除的规则的索引</param>
        private void DellErrorInfo(Rule delRule, int DelRuleIndex)
        {
            //没有错误信息，也不需要执行下面代码
            if (ErrorsResults == null || ErrorsResults.Results == null || ErrorsResults.Results.Count < 0)
                return;

            // Every result whose key contains the deleted rule's path is removed.
            List<ValidationResult> results = ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (results != null)
                foreach (ValidationResult result in results)
                {
                    ErrorsResults.Results.Remove(result);
                }

            // The keys of later rules are shifted down by one index to match their new positions.
            // For example, with list path P, four rules and index 1 deleted, the loop runs for 2,
            // 3 and 4, rewriting P[2] to P[1], P[3] to P[2] and P[4] to P[3]. The old P[1] results
            // were removed just above, so the rewritten keys do not mix with them.
            int upIndex = DelRuleIndex + 1;
            string UerListPath = this.ReceiveRuleLst.ObjectPath;
            for (int delIndex = upIndex; delIndex <= this.ReceiveRuleLst.Count; delIndex++)
            {
                int upValue = delIndex - 1;
                string downValue = UerListPath + "[" + delIndex + "]";
                string upvalue = UerListPath + "[" + upValue + "]";
                List<ValidationResult> updataResults = ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();

                if (updataResults != null)
                    foreach (ValidationResult uppItem in updataResults)
                    {
                        uppItem.ValidationUri.Key = uppItem.ValidationUri.Key.Replace(downValue, upvalue);
                    }
            }
        }
        /// <summary>
        /// 当前选择改变的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //判断删除按钮是否可用

            this.btnDel.IsEnabled = comRules.SelectedItem == null ? false : true;

            // This runs before currentSelRule changes, so the checked rows are written into the
            // rule being left, not the one being opened.
            if (isSaveCurrent)
                this.SaveCurrent();
            //这一步是为了更新完数据后将标识改掉
            isSaveCurrent = true;
            if (comRules.SelectedItem != null)
            {
                InitDispaly(true,true);
            }
            else
            {
                InitDispaly(false,true);
            }

            comitem = comRules.SelectedItem as ComboBoxItem;

            // When the new selection is empty, currentSelRule is not changed and keeps the
            // previous rule.
            if (comitem != null)
            {
                currentSelRule = comitem.DataContext as ForkRule;
                if (currentSelRule != null)
                {
                    // InitRule fills the editors first, then ValidaSelectRule marks this rule's
                    // errors on them.
                    InitRule();
                    //判断验证
                    ValidaSelectRule();
                }
            }
        }
        #endregion
    }
}
