/*
 * Pairs TemplateParamType, a fixed table that maps parameter type codes to display names and to
 * the dialog that edits them, with a dialog that saves an expression as a named template. Users
 * add, delete and type parameters in a grid bound to TemplateParamInfo.Parameters. On OK the
 * dialog either hands the entered name to the caller's AfterDone callback, or sends the content,
 * type and serialized parameter list to the server and closes once AfterResponseAction receives
 * the reply.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process.Common;
using Newtonsoft.Json;

namespace VALRELIO.Workflow.Designer
{
    public class TemplateParamType
    {
        public static List<TemplateParamType> typeList;
        public string Name { get; set; }
        public string ValueData { get; set; }
        public string UIDialog { get; set; }

        /// <summary>
        /// Built once, before first use, by the static constructor. The list is public and shared,
        /// so every dialog reads the same instances.
        /// </summary>
        static TemplateParamType()
        {
            typeList = new List<TemplateParamType>() 
            {
                new TemplateParamType(){Name="字符串",ValueData="string",UIDialog="DlgExpressionDialog"},
                new TemplateParamType(){Name="数字",ValueData="int",UIDialog="DlgExpressionDialog"},
                new TemplateParamType(){Name="部门类型",ValueData="kind",UIDialog="DlgOrgLevelAndType"},
                new TemplateParamType(){Name="部门级别",ValueData="level",UIDialog="DlgOrgLevelAndType"},
                new TemplateParamType(){Name="角色",ValueData="role",UIDialog="DlgOrgRoleTree"},
                new TemplateParamType(){Name="人工环节",ValueData="unit",UIDialog="DlgTemplateParmKeyValue"},
                new TemplateParamType(){Name="领导",ValueData="ld",UIDialog="DlgTemplateParmKeyValue"}
            };
        }

        /// <summary>
        /// Exact, case-sensitive match on the type code. It returns the editing dialog's name
        /// qualified with the designer namespace, so "role" gives
        /// "VALRELIO.Workflow.Designer.DlgOrgRoleTree". Null, empty or unknown codes return null.
        /// </summary>
        public static string GetUIByValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            TemplateParamType item = typeList.FirstOrDefault(p => p.ValueData == value);
            if (item != null)
            {
                return "VALRELIO.Workflow.Designer." + item.UIDialog;
            }

            return null;
        }

        /// <summary>
        /// Unlike GetUIByValue, codes are compared case-insensitively, so "ROLE" and "role" both
        /// find the role entry; the display name is returned.
        /// </summary>
        public static string GetNameByValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            TemplateParamType item = typeList.FirstOrDefault(p => p.ValueData.ToLower() == value.ToLower());
            if (item != null)
            {
                return item.Name;
            }

            return null;
        }
    }
    /// <summary>
    /// 导出模板对话框
    /// </summary>
    public partial class DlgTemplateSave : MyDlgChildWindow
    {
        public string templateType { get; set; }
        public Expression ExpressionKeyValue { get; set; }
        private Template TemplateParamInfo;

        public object AfterArg { get; set; }
        public Action<string, object> AfterDone { get; set; }
        public Action<object> AfterCancel { get; set; }

        List<TemplateParamType> typeList;

        public DlgTemplateSave()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            TemplateParamInfo = new Template();
            typeList = TemplateParamType.typeList;

        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;//禁掉右键
        }


        /// <summary>
        /// Any positive result counts as success and is passed on to TemplateGridRefresh; zero or
        /// negative shows an error. Both paths close the dialog with DialogResult true.
        /// </summary>
        private void AfterResponseAction(long result)
        {
            if (result > 0)
            {
                MessageBoxWindow msg = new MessageBoxWindow("提示信息", "导出成功！", MessageBoxButtons.OK, MessageBoxIcon.Information, false);

                msg.Show();
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow), msg);
                AppStatic.DesignerModel.TemplateGridRefresh(result);
            }
            else
            {
                MessageBoxWindow msg = new MessageBoxWindow("错误信息", "导出失败！", MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                msg.Show();
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow), msg);
            }
            
            this.DialogResult = true;
        }

        public string ListToJson<T>(IList<T> list)
        {
            return JsonConvert.SerializeObject(list);
        }

        public List<T> JsonToList<T>(string str)
        {
            return JsonConvert.DeserializeObject<List<T>>(str);
        }

        //执行OK按钮的事件
        void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty name is refused and the dialog stays open.
            if (txtName.Text == "")
            {
                MessageBoxWindow msg = new MessageBoxWindow("提示信息", "模板名不能为空！", MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                msg.Show();
                ChildWindowOverlay.HideChildWindowOverlay((CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow), msg);
                return;
            }

            // With AfterDone set, saving is left to the caller and nothing is sent to the server
            // here.
            if (AfterDone != null)
            {
                AfterDone(txtName.Text, AfterArg);
                this.DialogResult = true;
            }
            else
            {
                // A missing expression or an empty value becomes "" rather than null. The name
                // stored in the args JSON comes from the expression, while txtName is passed to
                // SaveTemplate separately.
                string content = ExpressionKeyValue == null ? "" : string.IsNullOrEmpty(ExpressionKeyValue.Value) ? "" : ExpressionKeyValue.Value;
                TemplateParamInfo.Name = ExpressionKeyValue == null ? "" : string.IsNullOrEmpty(ExpressionKeyValue.Name) ? "" : ExpressionKeyValue.Name;
                string argsJson = TemplateParamInfo == null ? "" : JsonConvert.SerializeObject(TemplateParamInfo);
                AppStaticWebRequest request = new AppStaticWebRequest();
                request.SaveTemplate(AfterResponseAction, false, txtName.Text, templateType, null, content, argsJson);
            }
        }


        //执行CANCEL按钮的事件
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // With AfterCancel set, only the callback runs and the dialog does not close itself.
            if (AfterCancel != null)
            { AfterCancel(AfterArg); }
            else
            { this.DialogResult = false; }
        }

        private void btnAddParm_Click(object sender, RoutedEventArgs e)
        {
            // Finds the lowest free ParamN name: on each clash i goes up and the scan restarts
            // from the first entry (j = -1 becomes 0 after the increment). With Param1, Param3 and
            // Param2 present, 1, 2 and 3 all clash, so Param4 is added; with only Param2 present,
            // Param1 is added.
            int i = 1;
            for (int j = 0; j < TemplateParamInfo.Parameters.Count; j++)
            {
                if (TemplateParamInfo.Parameters[j].Name == "Param" + i.ToString())
                {
                    i = i + 1;
                    j = -1;
                }
            }

            TemplateParam parm = new TemplateParam() { Name = "Param" + i.ToString(), Type = "" };

            TemplateParamInfo.Parameters.Add(parm);

            // Clearing ItemsSource before setting it again makes the grid rebuild its rows from
            // the collection.
            dgtemplateParm.ItemsSource = null;
            dgtemplateParm.ItemsSource = TemplateParamInfo.Parameters;


        }

        private void btnDeleteParm_Click(object sender, RoutedEventArgs e)
        {
            // Walks SelectedItems from the end, because removing a parameter from the bound
            // collection can also drop it from the selection and shift later indices.
            for (int i = dgtemplateParm.SelectedItems.Count - 1; i >= 0; i--)
            {
                TemplateParamInfo.Parameters.Remove((TemplateParam)dgtemplateParm.SelectedItems[i]);
            }

            dgtemplateParm.ItemsSource = null;
            dgtemplateParm.ItemsSource = TemplateParamInfo.Parameters;
        }

        private void comType_Loaded(object sender, RoutedEventArgs e)
        {
            if (typeList == null) { return; }
            // Runs for each row's combo box. Tag is expected to hold that row's current type code,
            // so the matching entry is preselected.
            ComboBox com = sender as ComboBox;
            com.ItemsSource = typeList;
            com.DisplayMemberPath = "Name";
            var item = typeList
                .Where(model => model.ValueData.ToString() == com.Tag.ToString()).FirstOrDefault<TemplateParamType>();
            if (item != null)
                com.SelectedItem = item;
        }

        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            TemplateParamType tempSelectItem = temp.SelectedItem as TemplateParamType;
            // The chosen code is written to the grid's selected row, so the change applies to
            // whichever parameter is selected at that moment.
            if (dgtemplateParm.SelectedItem != null)
            {
                TemplateParam parm = dgtemplateParm.SelectedItem as TemplateParam;
                parm.Type = tempSelectItem.ValueData.ToString();
            }
        }

        private void dgtemplateParm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnDeleteParm.IsEnabled = dgtemplateParm.SelectedItems.Count > 0;
        }

        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape cancels without running AfterCancel.
            if (e.Key.ToString() == "Escape") { DialogResult = false; }
        }
    }
}
