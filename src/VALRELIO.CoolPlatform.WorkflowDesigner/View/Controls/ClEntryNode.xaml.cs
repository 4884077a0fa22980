/*
 * Edits which targets a back rule may return a flow to. Setting srcBackRule builds rows for the
 * dgEntry grid, and Save writes the ticked rows back into that same rule object. There are two
 * kinds of row: three fixed range rows that carry a Value string ("root", "all", "prev"), and one
 * row flagged IsNode for each earlier UserTask unit of CurrentUnit. Loading ticks each row whose
 * unit Code is in ToUnits or whose Value is in the semicolon-separated ToRange. Saving clears both
 * fields and rebuilds them from the ticked rows. CurrentUnit must be set before srcBackRule,
 * because loading walks its passed units.
 */
namespace VALRELIO.Workflow.Designer
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using VALRELIO.Workflow.Process.Common;
    using VALRELIO.Workflow.Process.Rules;
    using VALRELIO.Workflow.Process;
    using VALRELIO.Workflow.Process.Tasks;
    using VALRELIO.Workflow.Common.Validators;
    /// <summary>
    /// 退回操作中环节配置
    /// </summary>
    public partial class ClEntryNode : UserControl
    {
        #region 临时对象
        /// <summary>
        /// Row models bound to dgEntry. A fresh list is built on each non-null srcBackRule
        /// assignment, and Save reads it. While the list is still null, Save does nothing.
        /// </summary>
        private ObservableCollection<UnitBackExpand> UnitBackExpandLst;
        /// <summary>
        /// 退回节点集合
        /// </summary>
        private List<Unit> BackNodeList;
        #endregion
       
        #region 传入参数
         
        /// <summary>
        ///  传入的环节
        /// </summary>
        private Unit _unit;
        public Unit CurrentUnit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// 传入的退回规则
        /// </summary>
        public BackRule _srcBackRule { get; set; }
        public BackRule srcBackRule
        {
            get
            {
                return _srcBackRule;
            }
            set
            {
                _srcBackRule = value;
                // The grid is unbound first, so assigning a null rule leaves it empty, and the
                // guard in Save then turns saving into a no-op.
                dgEntry.ItemsSource = null;
                if (_srcBackRule != null)
                {
                    // A new collection for each rule keeps the ticks of an earlier rule out of
                    // this one.
                    UnitBackExpandLst = new ObservableCollection<UnitBackExpand>();
                    LoadData();
                }
            }
        }
        #endregion
         public ClEntryNode()
        {
            InitializeComponent();         
        }

        #region 数据加载
        /// <summary>
        /// 数据加载展示
        /// </summary>
        private void LoadData()
        {
            //过滤配置过的退回节点，这个方式涉及到后续更改
            FilterBackNode();
            //拼接数据
            SpellDataSources();
            // The grid is bound only after every row has been built and ticked, so it shows the
            // final state at once.
            dgEntry.ItemsSource = UnitBackExpandLst;
        }
        /// <summary>
        /// 过滤配置过的退回节点
        /// </summary>
        private void FilterBackNode()
        {
            BackNodeList = new List<Unit>();
            ///通过变量得到集合,这个方法可以保证集合中的是跟其它方法同步的
            List<Unit> lstUnit = new List<Unit>();
            // The list is handed to CurrentUnit to be filled. The current unit is removed
            // afterwards, so it is never offered as its own back target.
            CurrentUnit.GetPassedUnits(null, lstUnit, true);
            lstUnit.Remove(CurrentUnit);

            foreach (Unit item in lstUnit)
            {
                // Only UserTask units become selectable rows. Any other kind of unit in the list
                // is skipped.
                if (item as UserTask != null)
                {
                    BackNodeList.Add(item);
                }
            }
        }

        /// <summary>
        /// 拼接数据
        /// </summary>
        private void SpellDataSources()
        {
            // The list is cleared first, so the fixed rows always come first in the grid, followed
            // by the node rows in the order of BackNodeList.
            UnitBackExpandLst.Clear();
            UnitBackExpand startModel = new UnitBackExpand();
            startModel.Name = "首环节";
            startModel.Value = "root";
            UnitBackExpandLst.Add(startModel);

            UnitBackExpand endModel = new UnitBackExpand();
            endModel.Name = "所有环节";
            endModel.Value = "all";
            UnitBackExpandLst.Add(endModel);

            UnitBackExpand currentModel = new UnitBackExpand();
            currentModel.Name = "前驱环节";
            currentModel.Value = "prev";
            UnitBackExpandLst.Add(currentModel);

            ///再次添加环节
            UnitBackExpand modelBack;
            // Node rows set IsNode and Unit but leave Value null. This is how the two tick passes
            // below and SaveBackData tell them apart from the range rows.
            foreach (Unit item in BackNodeList)
            {
                modelBack = new UnitBackExpand();
                modelBack.IsNode = true;
                modelBack.Name = item.Name;
                modelBack.Unit = item;
                UnitBackExpandLst.Add(modelBack);
            }
            //配置的环节选取
            if (srcBackRule.ToUnits != null)
            {
                foreach (Unit backNode in srcBackRule.ToUnits)
                {
                    foreach (UnitBackExpand model in UnitBackExpandLst)
                    {
                        // Range rows have no Unit, so only node rows can be ticked by a ToUnits
                        // match.
                        if (model.Unit == null)
                        {
                            continue;
                        }
                        // Units are matched by Code, not by reference. A ToUnits entry that is a
                        // different object with the same Code still ticks the row.
                        if (model.Unit.Code == backNode.Code)
                        {
                            model.IsChecked = true;
                        }
                    }
                }
            }
            ///配置范畴的选取
            if (!string.IsNullOrEmpty(srcBackRule.ToRange))
            {
                // Example: a ToRange of "root;prev" splits into "root" and "prev", which ticks the
                // 首环节 and 前驱环节 rows. An unknown item ticks nothing.
                string[] strRange = srcBackRule.ToRange.Split(';');
                foreach (string strItem in strRange)
                {
                    foreach (UnitBackExpand model in UnitBackExpandLst)
                    {
                        // Node rows have a null Value, so they are never ticked by range text.
                        if (string.IsNullOrEmpty(model.Value))
                        {
                            continue;
                        }
                        if (model.Value == strItem)
                        {
                            model.IsChecked = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region  数据保存
      
        /// <summary>
        /// 数据保存
        /// </summary>
        public void Save()
        {
            //集合无数据，数据取值不正确，直接返回
            if (srcBackRule == null || UnitBackExpandLst == null)
            {
                // Nothing is written unless a rule was assigned and its rows were loaded.
                return;
            }
            //对每个记录进行移除
            if (srcBackRule.ToUnits != null)
            {
                // ToUnits is emptied in place. If it is null it stays null, and ticked node rows
                // are then dropped in SaveBackData.
                srcBackRule.ToUnits.Clear();
            }
            srcBackRule.ToRange = "";
            // strToRange is a field that outlives each call, so it must be reset, or a second Save
            // would append to the first one's text.
            strToRange = "";
            foreach (UnitBackExpand model in UnitBackExpandLst)
            {
                if (model.IsChecked)
                {
                    SaveBackData(model);
                }
            }
            // Example: with "all" and "prev" ticked, strToRange is "all;prev;" and ToRange becomes
            // "all;prev". With nothing ticked, ToRange stays "".
            srcBackRule.ToRange = string.IsNullOrEmpty(strToRange.TrimEnd(';')) ? "" : strToRange.TrimEnd(';');
        }
        //暂时存储范畴值
        private string strToRange = "";
        /// <summary>
        /// 仅对其中的一行进行
        /// </summary>
        /// <param name="model">UI对象</param>
        private void SaveBackData(UnitBackExpand model)
        {
            //如为退回节点，则存到退回节点中
            if (model.IsNode)
            {
                // A ticked node row is kept only if the rule already has a ToUnits list to hold
                // it.
                if (srcBackRule != null && srcBackRule.ToUnits != null)
                {
                    srcBackRule.ToUnits.Add(model.Unit);
                }
                return;
            }
            //为范畴值
            if (srcBackRule != null)
            {
                // Each range value is followed by ";". The trailing separator is trimmed once, in
                // Save.
                strToRange += model.Value + ";";
            }
        }
        #endregion
     }
    /// <summary>
    /// 退回节点对象
    /// </summary>
    public class UnitBackExpand
    {
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 存储的字串
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 是否为实际业务数据
        /// </summary>
        public bool IsNode { get; set; }

        /// <summary>
        /// 可退回的节点
        /// </summary>
        public Unit Unit { get; set; }
    }
}
