/*
 * Edits a UnitsRef, which is an enabled flag plus a list of referenced user or free tasks.
 * Assigning SrcUnitsRef builds a grid of TempUnit rows. With IsAllNode, the rows are every
 * UserTask or FreeTask in AppStatic.FlowChartObject.process. Otherwise they are the tasks that
 * CurrentUnit.GetFollowUnits collects. Rows whose node Code is already in Units are ticked.
 * IsAllNode and CurrentUnit are read by the setter, so they must be set before SrcUnitsRef. Save
 * rebuilds Units from the ticked rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClUnitsRef : UserControl
    {
        UnitsRef _srcUnitsRef = null;
        public UnitsRef SrcUnitsRef
        {
            get
            {
                return this._srcUnitsRef;
            }
            set
            {
                this._srcUnitsRef = value;

                // InitData also runs for null, which rebuilds the grid with no rows ticked.
                InitData();
            }
        }
        string _enableName = null;
        public string SetEnableName
        {
            get
            {
                return _enableName;
            }
            set
            {
                _enableName = value;

                // A null or empty name leaves the check box label as it is.
                if (!string.IsNullOrEmpty(_enableName))
                {
                    this.ckIsEnable.Content = value;
                }
            }
        }
        public bool IsAllNode { get; set; }
        /// <summary>
        /// 当前Unit
        /// </summary>
        public Unit CurrentUnit { get; set; }
        public ClUnitsRef()
        {
            InitializeComponent();
        }

        private void InitData()
        {
            //初始化数据源
            InitNode();

            if (SrcUnitsRef != null)
            {
                this.ckIsEnable.IsChecked = this.SrcUnitsRef.Enabled;
                this.dgNode.IsEnabled = this.SrcUnitsRef.Enabled;
            }
        }

        private void InitNode()
        {
            List<TempUnit> lst = GetDataSources(this.IsAllNode);
            SetData(lst);
            dgNode.ItemsSource = null;
            dgNode.ItemsSource = lst;
        }

        private List<TempUnit> GetDataSources(bool IsAllNode)
        {
            List<TempUnit> lst = new List<TempUnit>(); 
            if (IsAllNode)
            {
                foreach (KeyValuePair<string, Node> item in AppStatic.FlowChartObject.process.Nodes)
                {
                    if (item.Value is UserTask || item.Value is FreeTask)
                    {
                        TempUnit temp = new TempUnit();
                        temp.Node = item.Value;
                        lst.Add(temp);
                    }

                }
            }
            else
            {
                // In follow-units mode without a current unit, the grid is empty.
                if (CurrentUnit == null)
                {
                    return lst;
                }
                List<Unit> lstCurrentNode = new List<Unit>();

                // The list is filled by GetFollowUnits. The current unit is then removed, so a
                // task cannot reference itself. Remove drops only the first occurrence.
                CurrentUnit.GetFollowUnits(null, lstCurrentNode, true);

                lstCurrentNode.Remove(CurrentUnit);//去掉自己
                foreach (Unit item in lstCurrentNode)
                {
                    if (item is UserTask || item is FreeTask)
                    {
                        TempUnit temp = new TempUnit();
                        temp.Node = item;
                        lst.Add(temp);
                    }
                }
            } 
            return lst;
        }

        private void SetData(List<TempUnit> TempUnitLst)
        {
            if (SrcUnitsRef != null)
            {
                foreach (var item in SrcUnitsRef.Units)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    // References are matched to rows by node Code. A referenced unit with no
                    // matching row is not shown, so it drops out of Units at the next Save.
                    TempUnit TempUnit = TempUnitLst.FirstOrDefault(p => p.Node.Code == item.Code);
                    if (TempUnit != null)
                    {
                        TempUnit.IsChecked = true;
                    }
                }
            }
        }
        public void Save()
        {
            if (SrcUnitsRef==null)
            {
                return;
            }

            this.SrcUnitsRef.Enabled = this.ckIsEnable.IsChecked.Value;
            
            // Units is cleared even when the reference is disabled, so a disabled reference is
            // saved with an empty list.
            this.SrcUnitsRef.Units.Clear();
            if (this.ckIsEnable.IsChecked.Value)
            {
                List<TempUnit> lst = dgNode.ItemsSource as List<TempUnit>;
                if (lst != null)
                {
                    foreach (TempUnit item in lst)
                    {
                        if (item.IsChecked)
                        {
                            // Rows come from the grid's own ItemsSource, so only nodes shown in
                            // the grid can be saved.
                            SrcUnitsRef.Units.Add(item.Node as Unit);
                        }
                    }
                }
            }
        }

        private void ckIsEnable_Click(object sender, RoutedEventArgs e)
        {
            if (this.ckIsEnable.IsChecked.Value)
            {
                this.dgNode.IsEnabled = true;
            }
            else
            {
                this.dgNode.IsEnabled = false;
            }
        }

    }

    /// <summary>
    /// A grid row: IsChecked holds whether the node is selected, and Node is the task that row
    /// stands for.
    /// </summary>
    public class TempUnit
    {
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// 临时数据
        /// </summary>
        public Node Node { get; set; }
    }
}
