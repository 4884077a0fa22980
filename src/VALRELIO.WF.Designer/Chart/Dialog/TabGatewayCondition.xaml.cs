/*
 * Edits a condition gateway: its condition and which outgoing flow is taken when the condition is
 * true or false. Unit is the gateway in the chart and supplies the outgoing flows and object
 * paths. TempUnit is the working copy that Save writes into. Both must be set before Loaded, or
 * the page stays empty. On load both combo boxes are filled with Unit's outgoing flows, the
 * current true and false targets are preselected, and validation errors in ErrorsResults are
 * matched to the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Gatewaies;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabGatewayCondition : MyTabBasePage
    {
        public ConditionGateway Unit { get; set; }//接收传过来的对象
        public ConditionGateway TempUnit { get; set; }//接收Clone的对象
        public ProcessValidationResults ErrorsResults { get; set; }//验证结果集

        public TabGatewayCondition()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ConditionGatewayCondition_Loaded);
        }

        /// <summary>
        /// ConditionGatewayCondition_Loaded
        /// </summary>
        private void ConditionGatewayCondition_Loaded(object sender, RoutedEventArgs e)
        {
            if (Unit == null || TempUnit == null) return;
            InitCbTrue();
            InitCbFalse();
            InitData();
            ValidaUI();
        }

        /// <summary>
        /// InitCbTrue
        /// </summary>
        private void InitCbTrue()
        {
            // Filled only while empty, so repeated Loaded events do not rebind. Both boxes list
            // the same flows, shown by target name.
            if (Unit.OutputFlows != null && cbTrue.ItemsSource == null)
            {
                cbTrue.ItemsSource = Unit.OutputFlows;
                cbTrue.DisplayMemberPath = "Target.Name";
                cbTrue.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// InitCbFalse
        /// </summary>
        private void InitCbFalse()
        {
            if (Unit.OutputFlows != null && cbFalse.ItemsSource == null)
            {
                cbFalse.ItemsSource = Unit.OutputFlows;
                cbFalse.DisplayMemberPath = "Target.Name";
                cbFalse.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// InitData
        /// </summary>
        private void InitData()
        {
            //条件
            txtCondition.Text = string.IsNullOrEmpty(TempUnit.Condition.Name) ? "" : TempUnit.Condition.Name;
            //真|假跳转路线
            if (Unit.OutputFlows != null && Unit.OutputFlows.Count > 0 && Unit != null)
            {
                SequenceFlow temp1 = null;
                SequenceFlow temp2 = null;

                List<SequenceFlow> sls = Unit.OutputFlows;

                // Targets come from TempUnit first and fall back to Unit, so a target already set
                // on the copy wins over the chart's value.
                string strTrueUnitCode = TempUnit.TrueUnit != null ? TempUnit.TrueUnit.Code :
                    (Unit.TrueUnit != null ? Unit.TrueUnit.Code : null);
                string strFalseUnitCode = TempUnit.FalseUnit != null ? TempUnit.FalseUnit.Code :
                    (Unit.FalseUnit != null ? Unit.FalseUnit.Code : null);

                // The flow is matched by its target's code. If no outgoing flow leads there, the
                // box is left with no selection.
                if (strTrueUnitCode != null)
                    temp1 = sls.FirstOrDefault(p => p.Target.Code == strTrueUnitCode);

                if (strFalseUnitCode != null)
                    temp2 = sls.FirstOrDefault(p => p.Target.Code == strFalseUnitCode);

                cbTrue.SelectedItem = temp1;
                cbFalse.SelectedItem = temp2;
            }
        }

        /// <summary>
        /// ValidaUI
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null) return;

            // GetDicValidaUI maps each field's object path to the control that shows it, for
            // ValidaEelement to match against the results.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        /// <summary>
        /// btnCondition_Click
        /// </summary>
        private void btnCondition_Click(object sender, RoutedEventArgs e)
        {
            if (TempUnit == null)
                return;

            // The expression dialog receives TempUnit.Condition. Its callback only refreshes the
            // text box with the returned condition's name.
            DlgEasyExpress dialg = new DlgEasyExpress();
            dialg.SrcCondition = TempUnit.Condition;
            dialg.DoBackCondition += new DlgEasyExpress.DoThingCallBack(dialg_DoBackCondition);
            dialg.Show();
        }
        private void dialg_DoBackCondition(Condition condition)
        {
            txtCondition.Text = string.IsNullOrEmpty(condition.Name) ? "" : condition.Name;
        }

        /// <summary>
        /// GetDicValidaUI
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dicTemp = new Dictionary<string, object>();
            String strKey = null;

            //条件
            strKey = Unit.Condition.ObjectPath + ProcessPath.ProcessPathSeparator + "Value";
            dicTemp.Add(strKey, txtCondition);
            //去假路线
            strKey = Unit.ObjectPath + ProcessPath.ProcessPathSeparator + "FalseUnitID";
            dicTemp.Add(strKey, cbFalse);
            //去真路线
            strKey = Unit.ObjectPath + ProcessPath.ProcessPathSeparator + "TrueUnitID";
            dicTemp.Add(strKey, cbTrue);

            return dicTemp;
        }

        /// <summary>
        /// Save
        /// </summary>
        public override bool Save()
        {
            // Without a working copy there is nothing to save, so false is returned.
            if (TempUnit == null)
                return false;            

            //执行真条件
            if (cbTrue.SelectedItem != null)
            {
                // Only a selected flow changes the target; with no selection the copy keeps its
                // previous TrueUnit.
                SequenceFlow temp1 = cbTrue.SelectedItem as SequenceFlow;
                TempUnit.TrueUnit = temp1.Target;
            }

            //执行假条件
            if (cbFalse.SelectedItem != null)
            {
                // The same rule applies to the false route.
                SequenceFlow temp2 = cbFalse.SelectedItem as SequenceFlow;
                TempUnit.FalseUnit = temp2.Target;
            }

            // Save writes only the two routes; the condition text box is not read here.
            return true;
        }
    }
}
