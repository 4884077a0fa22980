/*
 * Shows a combo box of the activity and template choices available for a node's code and reports
 * the user's pick through AppStatic. Assigning SrcNode loads the list and preselects the entry
 * whose Value equals the node's ActivityCode. The control collapses itself when the node is null
 * or the list is empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClNodeType : UserControl
    {
        /// <summary>
        /// Kept false while InitData sets the selection, so the programmatic preselect is not
        /// reported back to AppStatic as a user change.
        /// </summary>
        private bool isManualChanged = false;
        private Node _unit = null;
        public Node SrcNode 
        {
            get { return _unit; }
            set
            {
                _unit = value;
                if (_unit != null)
                    InitData();
                else
                    Visibility = Visibility.Collapsed;
            }
        }

        private void InitData()
        {
            //数据加载
            var lst = AppStatic.GetBizComponentActivityAndTemplateListByType(SrcNode.Code);
            if (lst == null || lst.Count <= 0)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            Visibility = Visibility.Visible;
            cbNodeType.ItemsSource = lst;
            cbNodeType.DisplayMemberPath = "Alias";

            //选中匹配项
            isManualChanged = false;
            // If no entry's Value matches ActivityCode, FirstOrDefault yields null and nothing is
            // selected.
            cbNodeType.SelectedItem = lst.FirstOrDefault(p => p.Value == SrcNode.ActivityCode);
            isManualChanged = true;
        }

        public ClNodeType()
        {
            InitializeComponent();
        }

        private void cbNodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isManualChanged)
            {
                var itemValue = cbNodeType.SelectedItem as EnumDataType;
                if (itemValue != null)
                    AppStatic.BizComponentActivityAndTemplateChanged(SrcNode, itemValue);
            }
        }
    }
}
