/*
 * Edits the join rules of one workflow unit: a combo box lists the rules in ReceiveRuleLst, and
 * the selected rule's condition and input flows appear in a text field and a grid. On first load
 * the combo is filled and its first rule selected, or a new rule is created if the list is empty.
 * Each selection change first saves the previously selected rule, then rebuilds the grid from the
 * unit's input flows and checks those the rule already uses. Adding and deleting keep the list,
 * the combo items and the validation error paths in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VALRELIO.Workflow.Process;
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;
using System.Linq;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabRuleJoin : MyTabBasePage
    {
        /// <summary>
        /// Its InputFlows become the grid rows; it must be set before a rule is selected, because
        /// InitaljoinDgTransition reads it without a null check.
        /// </summary>
        public VALRELIO.Workflow.Process.Unit SrcUnit
        {
            get { return _srcUnit; }
            set { _srcUnit = value; }
        }
        /// <summary>
        /// Must be in the same order as the combo items, since combo index i is taken as list index
        /// i when error paths are renumbered on delete.
        /// </summary>
        public VALRELIO.Workflow.Process.Validators.ProcessList<VALRELIO.Workflow.Process.Rules.Rule> ReceiveRuleLst { get; set; }

        /// <summary>
        /// 验证错误集合
        /// </summary>
        public VALRELIO.Workflow.Process.Validators.ProcessValidationResults ErrorsResults { get; set; }

        /// <summary>
        /// 是否保存当前规则
        /// </summary>
        private bool isSaveCurrent = true;

        /// <summary>
        /// The rule whose data the controls currently show; it changes only in
        /// comRules_SelectionChanged, after the previous rule has been saved.
        /// </summary>
        private JoinRule currentSelRule = null;
        private VALRELIO.Workflow.Process.Unit _srcUnit;
        /// <summary>
        /// One row per input flow of SrcUnit, rebuilt on every rule selection; SaveJoinFlow reads
        /// it back into the rule.
        /// </summary>
        private List<JoinFlow> JoinFlowlst = new List<JoinFlow>();
        /// <summary>
        /// The last selected combo item, kept so that a later Loaded event can restore the
        /// selection instead of rebuilding the combo.
        /// </summary>
        private ComboBoxItem comitem;
        
        public TabRuleJoin()
        {
            // Required to initialize variables
            InitializeComponent();
            
            // WPF raises Loaded each time the control enters the visual tree, so the handler can
            // run more than once.
            this.Loaded += new RoutedEventHandler(this.ControlJoinRule_Loaded);
        }
        #region 验证方法
        /// <summary>
        /// 选中验证
        /// </summary>
        public void ValidaSelectRule()
        {
            //加载验证解决方案时，dgData不可见，则无法验证非选中行的数据，则需要选中行进行数据验证
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
                return;
            string dgPath;
            foreach (var item in ErrorsResults.Results)
            {
                // Relies on currentSelRule being non-null; the only call shown comes right after
                // it is set in the selection handler.
                dgPath = currentSelRule.Flows.ObjectPath;
                if (item.ValidationUri.Key.ToLower() == dgPath.ToLower())
                {
                    ValidationTool.ValidaDataGridSelf(dgJoinFlow, item.Message);
                }
            }
            //对String、对象等正确验证的校验
            ValidationTool.ValidaEelement(this.ErrorsResults, GetDicValidaUI());
        }
        /// <summary>
        /// UI的初始化验证
        /// </summary>
        public void ValidaUI()
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null)
                return;
            
            string dgLstRulesErrorPath = ReceiveRuleLst.ObjectPath;
            // Exact, case-sensitive match on the rule list path, unlike the lower-cased comparison
            // used for the grid path in ValidaSelectRule.
            ValidationResult errorResult = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
            if (errorResult != null)
            {//规则列表combox验证
                ValidationTool.ValidadRuleCombox(comRules, errorResult.Message);
            }
        }
        #endregion

        #region 界面基础处理
        /// <summary>
        /// 控件及对应的数据显示或处理
        /// </summary>
        /// <param name="isEnable">是否可控制</param>
        /// <param name="isClear">是否清空</param>
        private void InitDispaly(bool isEnable, bool isClear)
        {
            // The combo box and the add and delete buttons stay usable either way; only the rule's
            // own editors are switched.
            this.btnCondition.IsEnabled = isEnable;
            this.controlCondition.IsEnabled = isEnable;
            this.dgJoinFlow.IsEnabled = isEnable;
            if (isClear)
            {
                this.controlCondition.Text = "";
                dgJoinFlow.ItemsSource = null;
            }
        }
        //初次打开界面时的初始化
        private void ControlJoinRule_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.comitem != null)
            {
                // A repeated Loaded event only reselects the remembered item and skips the reload
                // and the UI validation below.
                this.comRules.SelectedItem = comitem;
                return;
            }
            // Clears the save flag so the selection change raised during the load below skips
            // SaveCurrent; the handler sets the flag back to true.
            isSaveCurrent = false;
            InitDispaly(false, false);
            if (this.ReceiveRuleLst == null)
                return;
            LoadData();
            ValidaUI();
            
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            this.comRules.Items.Clear();

            if (ReceiveRuleLst.Count <= 0)
            {
                // An empty list gets a first rule straight away; btnAdd_Click selects it, which
                // loads it into the controls.
                btnAdd_Click(null, null);
                return;
            }

            ComboBoxItem item;

            foreach (var it in ReceiveRuleLst)
            {
                item = new ComboBoxItem();
                item.Content = it.Name;
                item.DataContext = it;


                // Marks each item with any error recorded for that rule's object path.
                ValidationTool.ValidadRuleComboxItem(item, this.ErrorsResults, it.ObjectPath);
                this.comRules.Items.Add(item);
            }
            // Selecting the first item raises comRules_SelectionChanged, which loads that rule
            // into the controls.
            this.comRules.SelectedIndex = 0;
        }
        #endregion

        #region 初始化源规则数据
        /// <summary>
        /// 初始化源规则数据
        /// </summary>
        private void InitRule()
        {
            if (currentSelRule != null)
            {
                // Assumes every rule has a non-null Condition.
                this.controlCondition.Text = string.IsNullOrEmpty(currentSelRule.Condition.Name) ? "" : currentSelRule.Condition.Name;
                InitaljoinDgTransition();//初始化transition列表
            }
        }
        #endregion

        #region 保存数据
        /// <summary>
        /// 保存当前数据
        /// </summary>
        /// <returns></returns>
        private bool SaveCurrent()
        {
            bool isSave = true;
            if (currentSelRule != null)
            {
                SaveJoinFlow();
            }
            return isSave;
        }
        #region joinFlow保存
        private void SaveJoinFlow()
        {
            // The flows are rebuilt from the grid: checked rows are added as they are (not
            // copied), unchecked rows are dropped, and a repeated UnitID keeps only the first row.
            // Flows to units that are no longer inputs were never in JoinFlowlst, so they are lost
            // here.
            currentSelRule.Flows.Clear();
            JoinFlow item;
            foreach (var p in JoinFlowlst)
            {
                if (p.Must)
                {
                    item = (from item2 in currentSelRule.Flows
                            where item2.UnitID == p.UnitID
                            select item2).FirstOrDefault();
                    if (item == null)
                    {
                        currentSelRule.Flows.Add(p);
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // Always returns true; saving writes only the selected rule's join flows.
            bool isSave = true;
            SaveCurrent();
            return isSave;
        }
        #endregion

        #region 初始化规则输入条件列表集合
        /// <summary>
        /// 初始化规则输入条件列表集合
        /// </summary>
        private void InitaljoinDgTransition()
        {
            // With no input flows the grid stays empty (InitDispaly has already cleared it) and
            // JoinFlowlst is not rebuilt.
            if (currentSelRule == null || SrcUnit.InputFlows.Count() <= 0)
                return;
            // Order matters: the rows must exist before InitInputFlowSource can check the ones the
            // rule already uses.
            SetInputFlowSource();
            InitInputFlowSource();
            // Resetting to null first makes the grid re-read the same List instance, which raises
            // no change notifications of its own.
            dgJoinFlow.ItemsSource = null;
            dgJoinFlow.ItemsSource = JoinFlowlst;
        }
        #region 初始化规则输入条件源
        /// <summary>
        /// 初始化规则输入规则源
        /// </summary>
        private void InitInputFlowSource()
        {
            JoinFlow newJoinFlow;
            foreach (var item in currentSelRule.Flows)
            {
                // Rule flows are matched to rows by UnitID; a rule flow whose unit is not among
                // SrcUnit's inputs finds no row and is ignored.
                newJoinFlow = JoinFlowlst.FirstOrDefault(p => p.UnitID == item.UnitID);
                if (newJoinFlow != null)
                {
                    newJoinFlow.Must = true;
                    newJoinFlow.Controller = item.Controller;
                }
            }
        }
        /// <summary>
        /// 设置规则输入条件
        /// </summary>
        private void SetInputFlowSource()
        {
            JoinFlowlst.Clear();
            JoinFlow flow;
            foreach (var it in SrcUnit.InputFlows)
            {
                // Every row starts unchecked; only InitInputFlowSource marks rows as Must.
                flow = new JoinFlow();
                flow.Must = false;
                flow.Unit = it.Source;
                JoinFlowlst.Add(flow);
            }
        } 
        #endregion     
        #endregion

        #region 单事件处理程序
        #region 条件
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelRule == null)
                return;
            var dialg = new DlgEasyExpress();
            // The dialog is given the rule's own Condition object; the callback below only
            // refreshes the displayed name.
            dialg.DoBackCondition += dialg_DoBackCondition;
            dialg.SrcCondition = currentSelRule.Condition;
            dialg.Show();
        }

        private void dialg_DoBackCondition(Condition condition)
        {
            this.controlCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        private Dictionary<string, object> GetDicValidaUI()
        {
            if (currentSelRule == null)
                return null;
            Dictionary<string, object> dic=new Dictionary<string,object>();
            // The condition field is tied to the condition's Value path (condition path,
            // separator, "Value"); the grid is tied to the rule's Flows path.
            string defaultKey= currentSelRule.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            
            dic.Add(defaultKey, controlCondition);
            defaultKey= currentSelRule.Flows.ObjectPath;
            dic.Add(defaultKey, dgJoinFlow);
            return dic;
        }
        #endregion
        #region 增删事件
        /// <summary>
        /// 添加新分区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            JoinRule newJoinRule = new JoinRule();
            // Name and ID share one number, e.g. "聚合规则4" and "joinRule4".
            string newID = GetCodeNewID();

            newJoinRule.Name = "聚合规则" + newID;
            newJoinRule.ID = "joinRule" + newID;
            this.ReceiveRuleLst.Add(newJoinRule);

            ComboBoxItem item = new ComboBoxItem();
            item.Content = newJoinRule.Name;
            item.DataContext = newJoinRule;

            this.comRules.Items.Add(item);
            this.comRules.SelectedItem = item;
        }
        /// <summary>
        /// 计算新的index 
        /// </summary>
        /// <returns></returns>
        private string GetCodeNewID()
        {
            // Reads a number from each existing rule name with Sylib.GetNumberInt and returns the
            // largest plus one, e.g. 1 and 3 give "4"; an empty list gives "1".
            int[] numberLst = new int[ReceiveRuleLst.Count];
            for (int i = 0; i < ReceiveRuleLst.Count; i++)
            {
                numberLst[i] = Sylib.GetNumberInt(ReceiveRuleLst[i].Name);
            }

            string value;
            if (numberLst.Count() <= 0)
            {
                value = "1";
            }
            else
            {
                value = (numberLst.Max() + 1).ToString();
            }
            return value;
        }

        /// <summary>
        /// 删除当前分区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem selectItem = null;
            //先下一个
            int unLastDelIndex = this.comRules.SelectedIndex - 1;
            int nextDelIndex = this.comRules.SelectedIndex + 1;
            if (this.ReceiveRuleLst.Count > nextDelIndex)
            {
                selectItem = this.comRules.Items[nextDelIndex] as ComboBoxItem;
            }
                //再小标规则、删除最后一个规则的情况
            else if (this.ReceiveRuleLst.Count >= unLastDelIndex && unLastDelIndex != -1)
            {
                selectItem = this.comRules.Items[unLastDelIndex] as ComboBoxItem;
            }

            var itDel = this.comRules.SelectedItem as ComboBoxItem;
            if (itDel != null)
            {
                var delRule = itDel.DataContext as JoinRule;
                // Called before the rule is removed, so ReceiveRuleLst.Count and the index still
                // include it, which the renumbering loop depends on.
                DellErrorInfo(delRule, this.comRules.SelectedIndex);//关连要修改错误信息

                this.ReceiveRuleLst.Remove(delRule);
                this.comRules.Items.Remove(itDel);
            }
            if (selectItem != null)
            {
                this.comRules.SelectedItem = selectItem;
                
            }

        }
        /// <summary>
        /// 上述错误验证集合信息
        /// </summary>
        /// <param name="delRule"></param>
        private void DellErrorInfo(Process.Rules.Rule delRule,int DelRuleIndex)
        {
            if (this.ErrorsResults == null || this.ErrorsResults.Results == null || this.ErrorsResults.Results.Count < 0)
                return;

            // Every result whose key contains the deleted rule's path is dropped, including
            // results for its condition and flows.
            List<ValidationResult> removeResult = this.ErrorsResults.Results.Where(item => item.ValidationUri.Key.Contains(delRule.ObjectPath)).ToList();
            if (removeResult != null)
            {
                foreach (var it in removeResult)
                {
                    this.ErrorsResults.Results.Remove(it);
                }
            }
            //规则下标修正
            int i = DelRuleIndex + 1;
            string pathStr = ReceiveRuleLst.ObjectPath;
            // Shifts the index in each later error path down by one, e.g. deleting index 0 of 3
            // turns "[1]" into "[0]", "[2]" into "[1]" and "[3]" into "[2]". Ascending order keeps
            // a renamed key from matching again in a later pass.
            for (; i <= ReceiveRuleLst.Count; i++)
            {
                int cNumber = i - 1;
                string downValue = pathStr + "[" + i.ToString() + "]";
                string upValue = pathStr + "[" + cNumber.ToString() + "]";
                List<ValidationResult> updateResult = this.ErrorsResults.Results.Where(upItem => upItem.ValidationUri.Key.Contains(downValue)).ToList();
                if (updateResult != null)
                {
                    foreach (var it2 in updateResult)
                    {
                        it2.ValidationUri.Key = it2.ValidationUri.Key.Replace(downValue, upValue);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 规则切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs before currentSelRule is updated at the end of this handler, so SaveCurrent
            // below stores the grid into the previously selected rule, not the new one.
            this.btnDel.IsEnabled = (this.comRules.SelectedItem == null ? false : true);//删除是否可用

            if (this.isSaveCurrent)
                SaveCurrent();
            this.isSaveCurrent = true;

            if (this.comRules.SelectedItem != null)
            {
                InitDispaly(true, true);
            }
            else
            {
                InitDispaly(false, true);
            }

            // Kept for ControlJoinRule_Loaded, and also when it is null.
            comitem = this.comRules.SelectedItem as ComboBoxItem;
            if (comitem != null)
            {
                currentSelRule = comitem.DataContext as JoinRule;
                if (currentSelRule != null)
                {
                    InitRule();
                    ValidaSelectRule();
                }
            }

        }
        #endregion
    }
}
