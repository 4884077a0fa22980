/*
 * Dialog that collects workflow executors from three sources: a free expression, saved templates
 * and an organization picker. On load it requests the "Org" template list and turns each entry
 * into a TreeNode for the template control. On OK it checks template parameters and then appends
 * the expression, the template picks and the org picks, in that order, to the caller-supplied
 * SrcOrgList. It then hands that list to whichever target grid is set, raises OkClicked and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;
using VALRELIO.Workflow.Process.Validators;
using Newtonsoft.Json;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 人员选择对话框，包括选人、选岗位、选角色、模板
    /// </summary>
    public partial class DlgOrgSetDialog : MyDlgChildWindow
    {

        public event EventHandler OkClicked;

        public Expression ExpressionKeyValue { get; set; }

        private string templateType;

        public ProcessList<Executor> SrcOrgList;

        public ClUrger destControlGridOrg { get; set; }
        public ClExecutors destControlComplexGridOrg { get; set; }

        public DlgOrgSetDialog()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            // ExpressionKeyValue is always null here, so a fresh Expression is made. A caller that
            // sets the property before the window loads replaces it, and the Loaded handler passes
            // whichever one is current to the expression control.
            if (ExpressionKeyValue == null) { ExpressionKeyValue = new Expression(null); }
            this.Loaded += new RoutedEventHandler(DlgOrgSetDialog_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;//禁掉右键
        }

        void DlgOrgSetDialog_Loaded(object sender, RoutedEventArgs e)
        {
            templateType = "Org";
            controlExpression.FunctionType = templateType;
            controlExpression.ExpressionKeyValue = ExpressionKeyValue;

            AppStaticWebRequest request = new AppStaticWebRequest();
            // The list comes back through the AfterResponseActionTemplate callback.
            request.GetTemplateList(AfterResponseActionTemplate, AppStatic.ModuleFullCode, templateType, true);
        }

        private void AfterResponseActionTemplate(List<TemplateResult> result)
        {
            // Each template becomes one TreeNode: its name as AliasNAME and its Content as
            // ValueData. From the Args JSON it takes the replace name and one TreeNodeParam per
            // parameter, carrying only Name and Type. Args that yield no object give an empty
            // replace name and no parameters.
            List<TreeNode> listData = new List<TreeNode>();
            foreach (TemplateResult temp in result)
            {
                TreeNode tn = new TreeNode();
                tn.AliasNAME = temp.Name;
                tn.ValueData = temp.Content;
                Template templateJobj = Newtonsoft.Json.JsonConvert.DeserializeObject<Template>(temp.Args);
                tn.TemplateReplaceName = templateJobj == null ? "" : templateJobj.Name;
                ObservableCollection<TemplateParam> p = templateJobj == null ? null : templateJobj.Parameters;
                if (p != null)
                {
                    foreach (TemplateParam a in p)
                    {
                        TreeNodeParam t = new TreeNodeParam();
                        t.Name = a.Name;
                        t.Type = a.Type;
                        tn.TreeNodeParamlst.Add(t);
                    }
                }
                listData.Add(tn);
            }
            this.controlTemplate.SrcTreeObjectlst = listData;
        }





        //执行OK按钮的事件
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Unfilled template parameters stop the whole save. The parameter tab (index 1) is
            // shown, TurnToParamNullValue runs, and nothing is added to SrcOrgList.
            if (!controlTemplate.CheckParamValue()) { tabControl1.SelectedIndex = 1; controlTemplate.TurnToParamNullValue(); return; }

            this.SaveExpression();

            this.SaveTemplate();

            this.SaveOrg();

            // Either, both or neither target may be set, and each receives the same list instance.
            if (destControlGridOrg != null)
            {
                destControlGridOrg.ReceiveData = SrcOrgList;
            }

            if (destControlComplexGridOrg != null)
            {
                destControlComplexGridOrg.ExecutorRange = SrcOrgList;
            }

            //这里触发一个onok事件，便于显示
            if (OkClicked != null)
            {
                OkClicked(this, new EventArgs());
            }
            this.DialogResult = true;

        }



        /// <summary>
        /// 保存组织界面数据
        /// </summary>
        void SaveOrg()
        {
            controlOrg.Save();
            if (controlOrg.SrcOrgObjectList != null)
            {
                if (controlOrg.SrcOrgObjectList.Count > 0)
                {
                    foreach (var item in controlOrg.SrcOrgObjectList)
                    {
                        SrcOrgList.Add(item);
                    }
                } 
            }

        }

        /// <summary>
        /// 保存模板界面数据
        /// </summary>
        void SaveTemplate()
        {
            controlTemplate.Save();

            if (controlTemplate.SrcSelTreeObjectlst != null)
            {
                if (controlTemplate.SrcSelTreeObjectlst.Count > 0)
                {
                    foreach (TreeNode node in controlTemplate.SrcSelTreeObjectlst)
                    {
                        // SetValueByParm must run after SetNameValue because it edits the Value
                        // that SetNameValue assigned.
                        Executor executorValue = SetNameValue(node);
                        SetValueByParm(node, executorValue);
                        SrcOrgList.Add(executorValue);
                    }
                }
            }
        }


        /// <summary>
        /// With no replace name, the executor's Name is the alias. Otherwise it is the replace name
        /// with each parameter name swapped for its alias, skipping parameters that have no alias.
        /// For example, "Head of Param1" with Param1 aliased "Finance" gives "Head of Finance".
        /// Value is always the node's ValueData.
        /// </summary>
        private Executor SetNameValue(TreeNode item) 
        {
            Executor executorValue = null;
            if (string.IsNullOrEmpty(item.TemplateReplaceName))
            {
                executorValue = new Executor
                {
                    Name = item.AliasNAME,
                    Value = item.ValueData
                };
            }
            else
            {
                string cellValue = item.TemplateReplaceName;
                foreach (TreeNodeParam treeParm in item.TreeNodeParamlst)
                {
                    if (!string.IsNullOrEmpty(treeParm.AliasName))
                        cellValue = cellValue.Replace(treeParm.Name, treeParm.AliasName);
                }
                executorValue = new Executor
                {
                    Name = cellValue,
                    Value = item.ValueData
                };
            }

            return executorValue;
        }

        private void SetValueByParm(TreeNode item, Executor ExecutorValue)
        {
            // j numbers parameters from 1 in list order, so the n-th parameter fills placeholder
            // "pn". For example, Value "leader(p1,p2)" with values "A" and "B" becomes
            // "leader(A,B)". A parameter with no value erases its placeholder.
            int j = 0;
            foreach (var parm in item.TreeNodeParamlst)
            {
                ExecutorValue.Parameters.Add(
                    new ExecutorParameter
                    {
                        Name = parm.AliasName,
                        Type = parm.Type,
                        Value = parm.ValueData
                    });
                j++;
                string ValueData = "p" + j.ToString();
                if (ExecutorValue.Value != null)
                {
                    ExecutorValue.Value = ExecutorValue.Value.Replace(ValueData, string.IsNullOrEmpty(parm.ValueData) ? "" : parm.ValueData);
                }
            }
        }

        void SaveExpression()
        {
            // Selecting all the text makes Selection.Text the whole expression; empty text adds no
            // executor.
            controlExpression.txtExpression.SelectAll();
            if (!string.IsNullOrEmpty(controlExpression.txtExpression.Selection.Text))
            {
                string name = null;
                // Without a name on ExpressionKeyValue, the expression text doubles as the
                // executor's name.
                if (!string.IsNullOrEmpty(ExpressionKeyValue.Name))
                {
                    name = ExpressionKeyValue.Name;
                }
                else
                {
                    name = controlExpression.txtExpression.Selection.Text;
                }

                Executor executorValue = new Executor
                {
                    Name = name,
                    Value = controlExpression.txtExpression.Selection.Text
                };
                SrcOrgList.Add(executorValue);
            }
        }


        //执行CANCEL按钮的事件
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog as a cancel, so SrcOrgList is left untouched.
            if (e.Key.ToString() == "Escape")
            {
                DialogResult = false;
            }
        }






    }
}
