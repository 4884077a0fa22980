/*
 * Edits a receiver list of executors through a working copy. Setting SrcReceiverNamedValueList
 * copies its items into tempReceiverNamedValueList, which OrgGrid shows. The add dialog and the
 * delete button change only that copy. Save clears the source list and refills it from the copy,
 * so changes are dropped unless Save is called. ValidaUI marks the grid when a validation result
 * is keyed to the source list's ObjectPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Json;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClTipsReceiver
    {
        /// <summary>
        /// 接受人员
        /// </summary>
        public ProcessList<Executor> SrcReceiverNamedValueList
        {
            get
            {
                return _srcReceiverNamedValueList;
            }
            set
            {
                // InitData runs only for a non-null list, so assigning null leaves the previous
                // working copy and grid binding in place.
                _srcReceiverNamedValueList = value;
                if (_srcReceiverNamedValueList != null)
                {
                    InitData();
                }
            }
        }
        /// <summary>
        /// Working copy that the grid, the add dialog and the delete handler all change; it reaches
        /// the source list only in Save.
        /// </summary>
        ProcessList<Executor> tempReceiverNamedValueList;
        ProcessList<Executor> _srcReceiverNamedValueList;

        /// <summary>
        /// 校核信息
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }

        public ClTipsReceiver()
        {
            InitializeComponent();
        }

        void InitData()
        {
            if (SrcReceiverNamedValueList == null) return;
            // A new list is built on each assignment, so edits made to a previous copy and not
            // saved are discarded.
            tempReceiverNamedValueList = new ProcessList<Executor>(true);

            SrcReceiverNamedValueList.ForEach(p =>
                                                  {
                                                      tempReceiverNamedValueList.Add(p);
                                                  });
            OrgGrid.ItemsSource = tempReceiverNamedValueList;
        }

        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;
            // The validation key is the source list's ObjectPath; only the first result with that
            // key is used.
            string dgLstRulesErrorPath = SrcReceiverNamedValueList.ObjectPath;
            ValidationResult dgLstRulesErrorValue = ErrorsResults.Results.FirstOrDefault(p => p.ValidationUri.Key == dgLstRulesErrorPath);
            if (dgLstRulesErrorValue != null)
            {
                ValidationTool.ValidaDataGridSelf(OrgGrid, dgLstRulesErrorValue.Message);	
            }
        }


        /// <summary>
        /// 保存审核对象
        /// </summary>
        public void Save()
        {
            // Does nothing if no source list was ever assigned, because the working copy is
            // created only by InitData.
            if (SrcReceiverNamedValueList != null && tempReceiverNamedValueList != null)
            {
                // Clearing first and then re-adding makes the source list hold exactly the working
                // copy's items, in its order.
                SrcReceiverNamedValueList.Clear();
                tempReceiverNamedValueList.ForEach(p =>
                                            {
                                                SrcReceiverNamedValueList.Add(p);
                                            });
            }
        }

        private void btnAddReceiver_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new DlgOrgSetDialog();
            dialog.OkClicked += new EventHandler(dialog_OkClicked);
            // The dialog receives the working copy itself rather than a separate list, so its
            // changes land directly in that list.
            dialog.SrcOrgList = tempReceiverNamedValueList;
            dialog.Show(); 
        }

        void dialog_OkClicked(object sender, EventArgs e)
        {
            // Setting ItemsSource to null and then back to the same list instance makes the grid
            // rebind and show the dialog's changes.
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = tempReceiverNamedValueList;

            if (tempReceiverNamedValueList != null && tempReceiverNamedValueList.Count>0)
            {
                // Selects the last item in the list after the refresh, when the list has any
                // items.
                OrgGrid.SelectedItem = tempReceiverNamedValueList.Last();
            }
        }

        private void btnDeleteReceiver_Click(object sender, RoutedEventArgs e)
        {
            Executor curUserOrOrg = null;
            // Picks the item to select after deletion, preferring the next row and then the
            // previous one. With 3 rows and index 2 selected, NorthIndex 3 is not below Count 3,
            // so row 1 is chosen. With a single row at index 0, neither case matches and the
            // selection ends up null.
            int SourthIndex = OrgGrid.SelectedIndex - 1;
            int NorthIndex = OrgGrid.SelectedIndex + 1;
            if (tempReceiverNamedValueList.Count > NorthIndex)
            {
                curUserOrOrg = tempReceiverNamedValueList[NorthIndex];
            }
            else if (tempReceiverNamedValueList.Count >= SourthIndex && SourthIndex >= 0)
            {
                curUserOrOrg = tempReceiverNamedValueList[SourthIndex];
            }
            
            Executor nva = OrgGrid.SelectedItem as Executor;
            // The neighbour was captured before removal, so it is still a valid item to select
            // after the list changes.
            tempReceiverNamedValueList.Remove(nva);
            OrgGrid.ItemsSource = null;
            OrgGrid.ItemsSource = tempReceiverNamedValueList;
            OrgGrid.SelectedItem = curUserOrOrg;

        }

        private void OrgGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one row is selected.
            btnDeleteReceiver.IsEnabled = OrgGrid.SelectedItems.Count>0;
        }

        private void OrgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Reuses the button handler with null sender and arguments; that handler never
                // reads either of them.
                btnDeleteReceiver_Click(null,null);
            }
        }
    }
}
