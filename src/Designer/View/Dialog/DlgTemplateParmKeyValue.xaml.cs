/*
 * Lists either leaders or workflow steps, depending on the Kind value, and returns the chosen row
 * as an expression name/value pair. On load it sets the title, takes the unit open in the current
 * unit window as CurrentUnit, and binds the grid. Step rows are built locally from the units
 * preceding CurrentUnit, while leader rows come from an asynchronous request. A row double-click
 * or OK copies the row into ExpressionKeyValue and calls OperateDoBackExpression before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.Forms;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.Login;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Json;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgTemplateParmKeyValue : MyExpressChildWindow
    {
        /// <summary>
        /// Per-axis pixel limit for two releases to count as a double-click.
        /// </summary>
        const double DBClickPoint = 3;
        Point upPoint = new Point(0, 0);
        DateTime clickTime;
        string _type = "";
        /// <summary>
        /// Unit whose predecessors are listed; it is set on load from the current unit window.
        /// </summary>
        Unit _unit;

        public Unit CurrentUnit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public DlgTemplateParmKeyValue()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgFrontUerTask_Loaded);
        }

        private void SetDlgTitle()
        {
            // The comparison here is case-insensitive, but BindData compares Kind exactly, so only
            // lowercase "unit" or "ld" fills the grid.
            if (Kind.ToLower() == "ld")
            {
                this.Title = string.Format("{0} 设置", "领导");
            }
            else if (Kind.ToLower() == "unit")
            {
                this.Title = string.Format("{0} 设置", "流程环节");
            }
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void DlgFrontUerTask_Loaded(object sender, RoutedEventArgs e)
        {
            SetDlgTitle();
            // If the node is not a Unit, CurrentUnit becomes null and only the two fixed step rows
            // are listed.
            if (CurrentWinInfo.CurrentUnitWindow != null && CurrentWinInfo.CurrentUnitWindow.NodeContext != null)
            {
                CurrentUnit = CurrentWinInfo.CurrentUnitWindow.NodeContext.Node as Unit;
            }
            BindData();
        }

        private List<KeyValue> GetTaskUintData()
        {
            List<KeyValue> lst = new List<KeyValue>();
            // The fixed first rows carry the values "root" and "null"; preceding user tasks
            // follow, each keyed by its Code.
            lst.Add(new KeyValue() {Name = "根环节", Value = "root"});
            lst.Add(new KeyValue() {Name = "前驱环节", Value = "null"});
            List<Unit> getLst = FilterBackNode();
            if (getLst != null)
            {
                foreach (Unit item in getLst)
                {
                    KeyValue keyvalue = new KeyValue();
                    keyvalue.Name = item.Name;
                    keyvalue.Value = item.Code;
                    lst.Add(keyvalue);
                }
            }

            return lst;
        }

        private void BindLd()
        {
            AppStaticWebRequest request=new AppStaticWebRequest();
            // An empty id with type "ld" asks for leaders; the grid is filled in
            // AfterGetOrgChildren.
            request.GetOrgChildren(AfterGetOrgChildren, "", "ld");
        }

        private void BindData()
        {
            if (Kind == "unit") // 如果是环节类型执行
            {
                this.dgTaskUnit.ItemsSource = GetTaskUintData();
            }
            else if (Kind == "ld")
            {
                BindLd();
            }
        }

        private void AfterGetOrgChildren(OrgResult[] result)
        {
            // A null reply leaves the grid as it was.
            if (result == null) return;
            List<KeyValue> lstKeyValues = new List<KeyValue>();
            foreach (OrgResult item in result)
            {
                KeyValue keyvalue = new KeyValue();
                keyvalue.Name = item.Name;
                // Leader rows map to an ID, while step rows map to a unit Code.
                keyvalue.Value = item.ID;
                lstKeyValues.Add(keyvalue);
            }

            this.dgTaskUnit.ItemsSource = lstKeyValues;
        }


        private List<Unit> FilterBackNode()
        {
            if (CurrentUnit == null)
            {
                // Returning null means there is no current unit, and GetTaskUintData then adds no
                // task rows.
                return null;
            }

            List<Unit> lst = new List<Unit>();

            //获取当前环节之前的环节
            List<Unit> list = new List<Unit>();
            CurrentUnit.GetPassedUnits(null, list, true);
            // The current unit is excluded so it is not offered as its own predecessor.
            list.Remove(CurrentUnit);

            foreach (Unit item in list)
            {
                if (item is UserTask)
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        private void dgTaskUnit_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removing the handler first keeps a recycled row from getting it twice.
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point currentPoint = (e as MouseEventArgs).GetPosition(Application.Current.RootVisual);
            // This release counts as a double-click when it comes within 300 ms and 3 pixels, on
            // both axes, of the previous one.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(this.upPoint.X - currentPoint.X) < DBClickPoint && Math.Abs(this.upPoint.Y - currentPoint.Y) < DBClickPoint)
            {
                OKButton_Click(null, null);
            }
            this.upPoint = currentPoint;
            clickTime = DateTime.Now;
            e.Handled = true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (dgTaskUnit.SelectedItem == null)
            {
                // No selection shows a warning and keeps the dialog open.
                MessageBoxWindow msgWindow = new MessageBoxWindow("提示信息", "请选择要添加的选项！", MessageBoxButtons.Ok, MessageBoxIcon.Warning, false, null, 0, 0);
                msgWindow.Show();
                ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, msgWindow);
            }
            else
            {
                KeyValue selectItem = dgTaskUnit.SelectedItem as KeyValue;
                if (selectItem != null)
                {
                    ExpressionKeyValue.Name = selectItem.Name;
                    ExpressionKeyValue.Value = selectItem.Value;

                    OperateDoBackExpression();
                }
              
                // The dialog closes even if the selected item is not a KeyValue, in which case
                // nothing is passed back.
                this.DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }
    }
}
