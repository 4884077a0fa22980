/*
 * Lets a user pick an entity, one of its operations and the operation's parameter values for a
 * Service object, then writes the choice back into it. Assigning SrcService starts a chain of
 * asynchronous steps: the reply with all entities fills the entity combo box, selecting an entity
 * requests its operations, and selecting an operation fills the parameter grid from saved values
 * or from defaults. selEntity, operationParmLst and isLoadOperation carry state between these
 * callbacks. Save copies the entity, the operation and the grid rows back to SrcService, and
 * ValidaUI marks the two combo boxes that have matching validation errors.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Resources;

using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClEntityService : UserControl
    {
        /// <summary>
        /// Tracks whether the parameter grid is shown; btnDisplayParam_Click flips it together with
        /// gridParam.Visibility.
        /// </summary>
        private bool isDispalyParm = false;
        /// <summary>
        /// Set true just before the entity list first fills the combo box, and cleared when an
        /// operations reply arrives; while it is true, InitcombSrcData selects the first entity
        /// instead of the last.
        /// </summary>
        private bool isLoadOperation = false;

        private ObservableCollection<EntityExpand> srcEntityExpandlst;
        /// <summary>
        /// Handed to dlgEntitySet, which fills it; its entries are merged into SrcEntityExpandlst
        /// when the dialog's OK is clicked.
        /// </summary>
        private ObservableCollection<EntityExpand> transferEntityExpandlst = new ObservableCollection<EntityExpand>();

        /// <summary>
        /// Items of comOperation: the entity's operations in reverse order, behind one blank entry
        /// at index 0.
        /// </summary>
        private List<SimpleEntity> operationLst;
        /// <summary>
        /// Rows of the parameter grid; cleared and refilled on every operation change, and read by
        /// Save.
        /// </summary>
        private List<OperationParm> operationParmLst;
        /// <summary>
        /// Entity chosen in combSrcData, read by the operations callback and by parameter building.
        /// </summary>
        private EntityExpand selEntity;
        /// <summary>
        /// One dialog instance reused for every click of the source-data button.
        /// </summary>
        private DlgEntityCheck dlgEntitySet = new DlgEntityCheck();

        private Service _srcService;
        public Service SrcService
        {
            get { return _srcService; }
            // InitData reads ErrorsResults and CurrentNode at once, so they take effect only if
            // they are assigned before this setter runs.
            set {
                _srcService = value;

                if (_srcService != null)
                {
                    InitData();
                }               
            } 
        }

        private AppStaticWebRequest webRequest = new AppStaticWebRequest();
        public Node CurrentNode { get; set; }
        public ProcessValidationResults ErrorsResults { get; set; }

        public ObservableCollection<EntityExpand> SrcEntityExpandlst
        {
            get { return srcEntityExpandlst; }
            set { srcEntityExpandlst = value; }
        }

        public ClEntityService()
        {
            InitializeComponent();

            srcEntityExpandlst = new ObservableCollection<EntityExpand>();
            operationParmLst = new List<OperationParm>();
        }

        /// <summary>
        /// Does nothing until error results exist; otherwise it hands ValidationTool the map from
        /// property paths to the controls that show them.
        /// </summary>
        public  void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;
            Dictionary<string, object> dicValidaUI = GetDicValidaUI();
            ValidationTool.ValidaEelement(ErrorsResults, dicValidaUI);
        }

        /// <summary>
        /// Setting ItemsSource to null first makes the combo box pick up the list again. An empty
        /// list changes nothing, so no selection change and no operations request follow.
        /// </summary>
        private void InitcombSrcData()
        {
            if (SrcEntityExpandlst.Count > 0)
            {
                combSrcData.ItemsSource = null;
                combSrcData.ItemsSource = SrcEntityExpandlst;
                combSrcData.DisplayMemberPath = "Entity.Alias";

                if (isLoadOperation)
                {
                    combSrcData.SelectedIndex = 0;
                }
                else
                {
                    // Outside the first load, for example after entities are added through the
                    // dialog, the last entry is chosen: with three entities that is index 2.
                    combSrcData.SelectedIndex = (SrcEntityExpandlst == null) ? 1 : SrcEntityExpandlst.Count - 1;  // default last
                }
            }
        }

        /// <summary>
        /// The entity list arrives later in AllEntitysList; the back-write property control gets
        /// the same error results and node and edits SrcService.Properties directly.
        /// </summary>
        private void InitData()
        {
            AppStaticWebRequest appStaticWebRequest = new AppStaticWebRequest();
            appStaticWebRequest.GetAllEntitysListNoPage(AllEntitysList);

            controlBackWriteProperty.ErrorsResults = ErrorsResults;
            controlBackWriteProperty.CurrentNode = CurrentNode;

            controlBackWriteProperty.ReceivePropertyLst = SrcService.Properties;
            ValidaUI();
        }

        /// <summary>
        /// Builds the entity choices: the service's own entity comes first when its name matches
        /// one returned by the server, followed by the process's entities. A null reply leaves
        /// everything untouched.
        /// </summary>
        private void AllEntitysList(List<SimpleEntity> list)
        {
            if (list != null)
            {
                SimpleEntity AllEntity = null;

                if (SrcService != null
                    && !string.IsNullOrEmpty(SrcService.ServiceMame))
                {
                    // Matched by Name against ServiceMame; only in this branch is the list cleared
                    // before it is refilled.
                    AllEntity = list.FirstOrDefault(p => p.Name == SrcService.ServiceMame);
                    SrcEntityExpandlst.Clear();
                    if (AllEntity != null)
                    {
                        EntityExpand entityExpand = new EntityExpand();
                        Entity entity = new Entity();
                        entity.Ref = AllEntity.Name;
                        // Display text is "Alias(Name)": an alias Order with the name OrderEntity
                        // gives "Order(OrderEntity)".
                        entity.Alias = AllEntity.Alias + "(" + AllEntity.Name + ")";
                        entityExpand.Entity = entity;
                        SrcEntityExpandlst.Add(entityExpand);
                    }
                }
                if (AllEntity != null)
                {
                    // Process entities whose Ref equals the service entity's name are skipped, so
                    // that entity is not listed twice.
                    foreach (Entity item in AppStatic.FlowChartObject.process.Entities)
                    {
                        EntityExpand entityExpand = new EntityExpand();
                        entityExpand.Entity = new Entity();
                        entityExpand.Entity.Ref = item.Ref;
                        entityExpand.Entity.Alias = item.Alias + "(" + item.Ref + ")";

                        if (AllEntity != null)
                        {
                            if (AllEntity.Name != item.Ref)
                            {
                                SrcEntityExpandlst.Add(entityExpand);
                            }
                        }
                        else
                        {
                            SrcEntityExpandlst.Add(entityExpand);
                        }

                    }
                }
                else
                {
                    // add the process entity
                    foreach (Entity item in AppStatic.FlowChartObject.process.Entities)
                    {
                        EntityExpand entityExpand = new EntityExpand();
                        entityExpand.Entity = new Entity();
                        entityExpand.Entity.Ref = item.Ref;
                        entityExpand.Entity.Alias = item.Alias + "(" + item.Ref + ")";
                        SrcEntityExpandlst.Add(entityExpand);
                    }
                }

                // Selecting index 0 inside InitcombSrcData fires combSrcData_SelectionChanged,
                // which requests that entity's operations.
                isLoadOperation = true;
                InitcombSrcData();
            }
        }

        /// <summary>
        /// Opens the expression editor on the selected parameter's value and does nothing when no
        /// row is selected. The edited text comes back through dialog_DoBackValue.
        /// </summary>
        private void btnModifyContent_Click(object sender, RoutedEventArgs e)
        {
            OperationParm selParm = gdOperationParm.SelectedItem as OperationParm;
            if (selParm == null)
                return;
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            dialog.ExpressValue = selParm.ValueData;
            dialog.DoBackValue += new DlgExpressionDialog.DoThingCallBack(dialog_DoBackValue); 
            dialog.Show();
        }

        /// <summary>
        /// Writes the edited expression into the row that is selected when the callback runs;
        /// OperationParm raises no change notifications, so the grid is rebound to show the new
        /// value.
        /// </summary>
        void dialog_DoBackValue(string value)
        {
            OperationParm selParm = gdOperationParm.SelectedItem as OperationParm;
            selParm.ValueData = value;

            gdOperationParm.ItemsSource = null;
            gdOperationParm.ItemsSource = operationParmLst;
        }

        /// <summary>
        /// The dialog edits transferEntityExpandlst in place, and dlgEntitySet_OkClicked then
        /// merges it.
        /// </summary>
        private void btnSrcData_Click(object sender, RoutedEventArgs e)
        {
            dlgEntitySet.srcEntitylst = transferEntityExpandlst;
            dlgEntitySet.OkClicked += new EventHandler(dlgEntitySet_OkClicked);
            dlgEntitySet.Show();
        }

        void dlgEntitySet_OkClicked(object sender, EventArgs e)
        {
            // Entities already listed with the same Entity.Ref are skipped; new ones get "(Ref)"
            // appended to their alias and go to the end, where InitcombSrcData then selects the
            // last one.
            foreach (EntityExpand item in transferEntityExpandlst)
            {
                EntityExpand entityExpandExist = SrcEntityExpandlst.FirstOrDefault(p => p.Entity.Ref == item.Entity.Ref);
                if (entityExpandExist == null)
                {
                    item.Entity.Alias = item.Entity.Alias + "(" + item.Entity.Ref + ")";
                    SrcEntityExpandlst.Add(item);
                }
            }
            InitcombSrcData();
        }

        private void combSrcData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selEntity = combSrcData.SelectedItem as EntityExpand;
            if (selEntity != null && selEntity.Entity != null)
            {
                // A fresh request object is made for each selection, and OperationsList receives
                // the reply.
                webRequest = new AppStaticWebRequest();
                webRequest.GetOperationsListByEntityFullName(OperationsList, selEntity.Entity.Ref, "");
            }
        }

        /// <summary>
        /// A null reply only clears isLoadOperation and leaves the operation list as it was.
        /// </summary>
        private void OperationsList(List<SimpleEntity> list)
        {
            if (list == null)
            {
                isLoadOperation = false;
                return;
            }

            foreach (SimpleEntity item in list)
            {
                // Each alias becomes "Alias(Name)", or "Name(Name)" when the alias is empty.
                item.Alias = (string.IsNullOrEmpty(item.Alias))
                    ? item.Name + "(" + item.Name + ")"
                    : item.Alias + "(" + item.Name + ")";
            }

            operationLst = list;
            SimpleEntity newSimpleEntity = new SimpleEntity()
            {
                Alias = "   "
            };

            comOperation.ItemsSource = null;
            // The order is reversed and a blank entry is inserted at index 0, so operations A, B,
            // C appear as blank, C, B, A; Save treats index 0 as no operation chosen. list and
            // operationLst are the same object, so the lookup below also sees the reversed list.
            operationLst.Reverse();
            operationLst.Insert(0, newSimpleEntity);
            comOperation.ItemsSource = operationLst;
            comOperation.DisplayMemberPath = "Alias";
            operationParmLst.Clear();

            // The grid stays empty until an operation is selected.
            gdOperationParm.ItemsSource = null;

            // go back
            if (selEntity.Entity.Ref == SrcService.ServiceMame)
            {
                SimpleEntity selOperation = list.FirstOrDefault(p => p.Name == SrcService.MethodName);
                if (selOperation != null)
                {
                    comOperation.SelectedItem = selOperation;
                }
                else
                {
                    comOperation.SelectedIndex = -1;//no select!!!!
                }
            }
 
            isLoadOperation = false;
        }

        /// <summary>
        /// Ignores changes before an entity is chosen and when the selection is cleared. Saved
        /// parameter values are reused only for the saved entity and method, and only when at least
        /// one was saved; every other case builds the rows fresh.
        /// </summary>
        private void comOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selEntity == null)
                return;

            SimpleEntity selSimpleEntityEvent = (sender as ComboBox).SelectedItem as SimpleEntity;

            if (selSimpleEntityEvent == null)
                return;

            operationParmLst.Clear();

            if (SrcService.ServiceMame == selEntity.Entity.Ref && SrcService.MethodName == selSimpleEntityEvent.Name)
            {
                if (SrcService.Parameters.Count > 0)
                {
                    LoadOperationParm(selSimpleEntityEvent);
                }
                else
                {
                    InitOperationParm(selSimpleEntityEvent);
                }
            }
            else
            {
                InitOperationParm(selSimpleEntityEvent);
            }

            gdOperationParm.ItemsSource = null;
            gdOperationParm.ItemsSource = operationParmLst;
        }

        /// <summary>
        /// Makes one row per argument, in argument order. Only the first row gets a preset value,
        /// produced by ServiceInit.GetOperationParm from the entity ref and the operation; the rest
        /// start empty. Arguments without an alias get their name as alias, on the shared argument
        /// object.
        /// </summary>
        private void InitOperationParm(SimpleEntity selSimpleEntityEvent)
        {
            if (selSimpleEntityEvent.Arguments != null)
            {
                for (int i = 0; i < selSimpleEntityEvent.Arguments.Count; i++)
                {
                    OperationParm parm = new OperationParm();
                    SimpleEntity item = selSimpleEntityEvent.Arguments[i];
                    if (string.IsNullOrEmpty(item.Alias))
                    {
                        item.Alias = item.Name;
                    }
                    if (i == 0)
                    {  
                        string proString = ServiceInit.GetOperationParm(selEntity.Entity.Ref, selSimpleEntityEvent);
                        parm.ValueData = proString;
                    }
                    parm.SimpleEntity = item;
                    operationParmLst.Add(parm);
                }
            }
        }

        /// <summary>
        /// Rows follow the operation's current arguments, and each takes the saved value whose
        /// ValueName equals the argument's name. Saved parameters with no matching argument are not
        /// shown, and arguments with no saved value keep a null value.
        /// </summary>
        private void LoadOperationParm(SimpleEntity selSimpleEntityEvent)
        {
            if (selSimpleEntityEvent.Arguments != null)
            {
                foreach (SimpleEntity item in selSimpleEntityEvent.Arguments)
                {
                    OperationParm parm = new OperationParm();
                    if (string.IsNullOrEmpty(item.Alias))
                    {
                        item.Alias = item.Name;
                    }
                    parm.SimpleEntity = item;

                    ServiceParameter valueName = SrcService.Parameters.FirstOrDefault(p => p.ValueName == item.Name);
                    if (valueName != null)
                    {
                        parm.ValueData = valueName.Value;
                    }
                    operationParmLst.Add(parm);
                }
            }
        }

        /// <summary>
        /// Returns false only when there is no service; otherwise it always returns true.
        /// ServiceMame changes only when an entity is selected, and it becomes empty if that entry
        /// has no Entity.
        /// </summary>
        public bool Save()
        {
            if (SrcService == null)
                return false;

            if (combSrcData.SelectedItem != null )
            {
                EntityExpand entity = combSrcData.SelectedItem as EntityExpand;
                if (entity != null)
                {
                    SrcService.ServiceMame = entity.Entity == null ? "" : entity.Entity.Ref;
                }
            }

            // No selection, or the blank entry at index 0, clears MethodName and every saved
            // parameter.
            if (comOperation.SelectedItem == null || comOperation.SelectedIndex == 0)
            {
                SrcService.MethodName = null;
                SrcService.Parameters.Clear();
                return true;
            }

            if (comOperation.SelectedItem != null)
            {
                SimpleEntity selEvent = comOperation.SelectedItem as SimpleEntity;
                SrcService.MethodName = selEvent == null ? "" : selEvent.Name;
            }

            if (operationParmLst != null)
            {
                // Parameters are rebuilt from the grid rows in order, one per argument: ValueName
                // comes from the argument name and Value from the row's text, which may be null.
                SrcService.Parameters.Clear();
                foreach (OperationParm parm in operationParmLst)
                {
                    ServiceParameter p = new ServiceParameter();
                    p.ValueName = parm.SimpleEntity.Name;
                    p.Value = parm.ValueData;

                    SrcService.Parameters.Add(p);
                }
            }
            return true;
        }

        /// <summary>
        /// Each key is the service's ObjectPath, the path separator and a property name, which is
        /// how validation results name properties; SrcService must be set before this runs.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dicValidaUI = new Dictionary<string, object>();

            string propertyName = SrcService.ObjectPath + ProcessPath.ProcessPathSeparator + "ServiceMame";
            dicValidaUI.Add(propertyName, combSrcData);

            propertyName = SrcService.ObjectPath + ProcessPath.ProcessPathSeparator + "MethodName";
            dicValidaUI.Add(propertyName, comOperation);

            return dicValidaUI;
        }

        private void btnDisplayParam_Click(object sender, RoutedEventArgs e)
        {
            if (isDispalyParm)
            {
                isDispalyParm = false;
                gridParam.Visibility = Visibility.Collapsed;
            }
            else
            {
                isDispalyParm = true;
                gridParam.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Wrapper shown in combSrcData, whose DisplayMemberPath reads Entity.Alias.
    /// </summary>
    public class EntityExpand
    {
        public Entity Entity { get; set; }

        private bool _isSelf;
        public bool IsSelf
        {
            get { return _isSelf; }
            set { _isSelf = value; }
        }
    }

    /// <summary>
    /// One parameter-grid row: the argument's description is in SimpleEntity and the value
    /// expression is in ValueData. SimpleEntity starts as an empty instance rather than null.
    /// </summary>
    public class OperationParm
    {
        public string ValueData { get; set; }
        private SimpleEntity _simpleEntity = new SimpleEntity();
        public SimpleEntity SimpleEntity
        {
            get { return _simpleEntity; }
            set { _simpleEntity = value; }
        }
    }
}
