/*
 * Lets the user pick templates and fill in their parameters. Assigning SrcTreeObjectlst builds a
 * tree from each node's dotted AliasNAME. Adding a leaf puts a JSON deep copy of its TreeNode into
 * a private working collection, which the template grid shows. Selecting a row binds that copy's
 * parameters to the parameter grid, and each value is edited in a dialog created by reflection.
 * Callers should run CheckParamValue, and TurnToParamNullValue on failure, before Save moves the
 * working items into SrcSelTreeObjectlst.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Workflow.Chart;
using Newtonsoft.Json;
using System.Reflection;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClTemplate : UserControl
    {
        /// <summary>
        /// Time and position of the last left-button release. Both double-click detectors share
        /// these, so a click on a tree leaf followed quickly by one on the grid at the same spot
        /// counts as a grid double click.
        /// </summary>
        private DateTime clickTime;
        private Point upPoint = new Point(0, 0);
        private List<TreeNode> _srcSelTreeObjectlst = new List<TreeNode>();
        private MyExpressChildWindow MyDialogChildWindow;
        public ClTemplate()
        {
            InitializeComponent();
            if (SrcSelTreeObjectlst == null)
            {
                SrcSelTreeObjectlst = new List<TreeNode>();
            }
            // Working copy of the chosen templates. Add, delete and parameter edits all act here,
            // and only Save hands the result to SrcSelTreeObjectlst.
            tempSelTreeObjectlst = new System.Collections.ObjectModel.ObservableCollection<TreeNode>();
            this.Loaded += new RoutedEventHandler(ControlTemplate_Loaded);
            // A double click on the template grid removes the selected row.
            gdTemplate.MouseLeftButtonUp += new MouseButtonEventHandler(gdTemplate_MouseLeftButtonUp);
        }
        /// <summary>
        /// Treats this release as a double click when it comes within AppStatic.DBClickTime of the
        /// previous one and less than 3 pixels away on both axes. For example, a previous release
        /// at (100,50) and this one at (102,51) qualify. The stored point and time are updated on
        /// every release, so a third quick click pairs with the second and fires again.
        /// </summary>
        private void gdTemplate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point nowPoint = e.GetPosition(Application.Current.RootVisual);
            if ((DateTime.Now - clickTime) < AppStatic.DBClickTime && Math.Abs(upPoint.X - nowPoint.X) < 3 && Math.Abs(upPoint.Y - nowPoint.Y) < 3)
            {
                this.btnDel_Click(null, null);
            }
            upPoint = nowPoint;
            clickTime = DateTime.Now;
        }
        private void ControlTemplate_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFristLoad)
            {
                return;
            }
            isFristLoad = false;
        }
        private bool isFristLoad = true;
        /// <summary>
        /// Every assignment rebuilds the whole tree from the new list.
        /// </summary>
        public List<TreeNode> SrcTreeObjectlst
        {
            get
            {
                return _srcTreeObjectlst;
            }
            set
            {
                _srcTreeObjectlst = value;
                InitTvTemplateData();
            }
        }
        /// <summary>
        /// The setter only stores the reference. Save clears and refills this same list, so the
        /// caller sees the result in the list it passed in.
        /// </summary>
        public List<TreeNode> SrcSelTreeObjectlst
        {
            get
            {
                return _srcSelTreeObjectlst;
            }
            set
            {
                _srcSelTreeObjectlst = value;
            }
        }
        private List<TreeNode> _srcTreeObjectlst;
        /// <summary>
        /// Each node's AliasNAME is split on '.' and walked level by level, with a cumulative tag
        /// such as "A", then "A.B". Non-final segments reuse a child whose Tag equals that path, or
        /// else create a folder. The final segment always adds a new leaf with the TreeNode as its
        /// DataContext. For example, "Flow.Approve" and "Flow.Reject" give one folder "Flow"
        /// holding two leaves. A null AliasNAME throws.
        /// </summary>
        private void InitTvTemplateData()
        {
            tvTemplate.Items.Clear();
            if (SrcTreeObjectlst != null && SrcTreeObjectlst.Count > 0)
            {
                foreach (var item in SrcTreeObjectlst)
                {
                    string[] itemlist = item.AliasNAME.Split('.');
                    string currentItemTag = null;
                    var currentItem = default(TreeViewItem);
                    for (int i = 0; i < itemlist.Count(); i++)
                    {
                        if (i == 0)
                        {
                            currentItemTag = null; currentItemTag = itemlist[i];
                        }
                        else { currentItemTag = currentItemTag + "." + itemlist[i]; }
                        var existedItem = default(TreeViewItem);
                        if (currentItem == null)
                        {
                            // The search covers only the direct children of the current level, so
                            // a match needs the full cumulative path in Tag.
                            existedItem = tvTemplate.Items.FirstOrDefault(p => ((TreeViewItem)p).Tag.ToString() == currentItemTag) as TreeViewItem;
                        }
                        else
                        {
                            existedItem = currentItem.Items.FirstOrDefault(p => ((TreeViewItem)p).Tag.ToString() == currentItemTag) as TreeViewItem;
                        }
                        // A match at the last segment still adds a new leaf beside the existing
                        // item, so duplicate aliases show as duplicate leaves. A match at an
                        // earlier segment may be a leaf, which then becomes the parent of the
                        // deeper items.
                        if (existedItem != null)
                        {
                            if (i == itemlist.Count() - 1)
                            {
                                var tChildItemChild = new TreeViewItem { Tag = currentItemTag, Header = Sylib.TVAddImg(itemlist[i], "images/dialogImages/template.png"), DataContext = item };
                                tChildItemChild.MouseLeftButtonUp += new MouseButtonEventHandler(objTreeNode_MouseLeftButtonUp);
                                if (currentItem != null)
                                {
                                    currentItem.Items.Add(tChildItemChild);
                                }
                                else
                                {
                                    tvTemplate.Items.Add(tChildItemChild);
                                }
                            }
                            else
                            {
                                currentItem = existedItem;
                            }
                        }
                        else
                        {
                            if (i == itemlist.Count() - 1)
                            {
                                var tChildItem = new TreeViewItem { Tag = currentItemTag, Header = Sylib.TVAddImg(itemlist[i], "images/dialogImages/template.png"), DataContext = item };
                                tChildItem.MouseLeftButtonUp+=new MouseButtonEventHandler(objTreeNode_MouseLeftButtonUp);
                                if (currentItem != null)
                                {
                                    currentItem.Items.Add(tChildItem);
                                }
                                else
                                {
                                    tvTemplate.Items.Add(tChildItem);
                                }
                            }
                            else
                            {
                                // Folders get no DataContext. btnAdd_Click relies on this to
                                // refuse them, and their icon is swapped on expand and collapse.
                                var tChildItem = new TreeViewItem { Header = Sylib.TVAddImg(itemlist[i], "images/dialogImages/folderclosed.png"), Tag = currentItemTag };
                                tChildItem.Expanded += new RoutedEventHandler(TvItemMidell_Expanded);
                                tChildItem.Collapsed += new RoutedEventHandler(TvItemMidell_Collapsed);
                                
                                if (currentItem == null)
                                {
                                    tvTemplate.Items.Add(tChildItem);
                                }
                                else
                                {
                                    currentItem.Items.Add(tChildItem);
                                }
                                currentItem = tChildItem;
                            }
                        }
                    }
                }
                // At least one item exists here, because Split always returns at least one
                // segment. Only the first top-level item is expanded.
                var rootitem = tvTemplate.Items[0] as TreeViewItem;
                if (rootitem != null)
                {
                    rootitem.IsExpanded = true;
                }
            }
            else
            {
                // Items were already cleared above, so an empty or null source leaves the tree and
                // both grids blank.
                gdTemplate.ItemsSource = null;
                gdTemplateParam.ItemsSource = null;
            }    
        }
        /// <summary>
        /// Finds the first TextBlock inside the header DockPanel and rebuilds the header with that
        /// text and the closed-folder icon. It throws if the header is not a DockPanel or holds no
        /// TextBlock.
        /// </summary>
        private void TvItemMidell_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            DockPanel obj = (DockPanel)item.Header;
            TextBlock txt = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                txt = child as TextBlock;
                if (txt != null)
                {
                    break;
                }
            }
            TreeViewItem itemSource = (TreeViewItem)sender;
            itemSource.Header = Sylib.TVAddImg(txt.Text, "images/dialogImages/folderclosed.png");
        }

        /// <summary>
        /// Same as the collapse handler, but it rebuilds the header with the open-folder icon.
        /// </summary>
        private void TvItemMidell_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            DockPanel obj = (DockPanel)item.Header;
            TextBlock txt = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                txt = child as TextBlock;
                if (txt != null)
                {
                    break;
                }
            }
            TreeViewItem itemSource = (TreeViewItem)sender;
            itemSource.Header = Sylib.TVAddImg(txt.Text, "images/dialogImages/folderOpen.png");
        }
        /// <summary>
        /// A double click on a leaf adds it, as if Add were pressed, using the timing and distance
        /// test described for the grid.
        /// </summary>
        private void objTreeNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point nowPoint = e.GetPosition(Application.Current.RootVisual);
            if ((DateTime.Now - clickTime) < AppStatic.DBClickTime && Math.Abs(upPoint.X - nowPoint.X) < 3 && Math.Abs(upPoint.Y - nowPoint.Y) < 3)
            {
                this.btnAdd_Click(null, null);
            }
            upPoint = nowPoint;
            clickTime = DateTime.Now;
        }
        private void treeDoubleClickHelper_OnDoubleClick(object sender, DoubleClickEventArgs e)
        {
            var item = e.CurrentFrameworkElement as TreeViewItem;
            if (item != null)
            {
                var data = item.DataContext;
            }
        }
        /// <summary>
        /// The header text is a fixed literal rather than being read from the item.
        /// </summary>
        private void RootTreeNode_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem firstItem = (TreeViewItem)sender;
            firstItem.Header = Sylib.TVAddImg("模板", "images/dialogImages/folderclosed.png");
        }

        private void RootTreeNode_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem firstItem = (TreeViewItem)sender;
            firstItem.Header = Sylib.TVAddImg("模板", "images/dialogImages/folderOpen.png");
        }
        /// <summary>
        /// Binds the grid to the working collection only when SrcSelTreeObjectlst has items, and
        /// then selects the first row.
        /// </summary>
        private void InitgdTemplateData()
        {
            gdTemplate.ItemsSource = null;
            if (SrcSelTreeObjectlst != null && SrcSelTreeObjectlst.Count > 0)
            {
                gdTemplate.ItemsSource = null;
                gdTemplate.ItemsSource = tempSelTreeObjectlst;
                gdTemplate.SelectedIndex = 0;
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<TreeNode> tempSelTreeObjectlst;
        /// <summary>
        /// Enabled for any selection, including folders. btnAdd_Click rejects those that carry no
        /// TreeNode.
        /// </summary>
        private void tvTemplate_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            btnAdd.IsEnabled = tvTemplate.SelectedItem == null ? false : true;
        }

        /// <summary>
        /// The parameter grid binds straight to the selected copy's own TreeNodeParamlst, so value
        /// edits change that copy. A template with no parameters leaves the grid empty.
        /// </summary>
        private void gdTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TreeNode template = gdTemplate.SelectedItem as TreeNode;
            btnDel.IsEnabled = template == null ? false : true;
            gdTemplateParam.ItemsSource = null;
            if (template != null && template.TreeNodeParamlst.Count > 0)
            {
                gdTemplateParam.ItemsSource = null;
                gdTemplateParam.ItemsSource = template.TreeNodeParamlst;
            }
        }

        /// <summary>
        /// Items tagged "root", and folders (whose DataContext is null), are refused with a
        /// message.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (tvTemplate.SelectedItem != null)
            {
                TreeViewItem treeViewItem = tvTemplate.SelectedItem as TreeViewItem;
                if (treeViewItem.Tag != null && treeViewItem.Tag.ToString() == "root")
                {
                    var messBox = new MessageBoxWindow("提示信息", "不能添加目录节点，请重新选择！", MessageBoxButtons.OK, MessageBoxIcon.Info);
                    messBox.Show();
                    ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messBox);
                    return;
                }
                TreeNode treeNode = treeViewItem.DataContext as TreeNode;
                TreeNode tnode = null;
                // The Json.NET round trip makes an independent copy, so parameter edits never
                // reach the TreeNode in SrcTreeObjectlst. Adding the same template twice yields
                // two separate rows. SrcSource is typed object, so it does not come back as its
                // original runtime type.
                string s = JsonConvert.SerializeObject(treeNode);
                tnode = JsonConvert.DeserializeObject<TreeNode>(s);
                if (treeNode == null)
                {
                    var messBox = new MessageBoxWindow("提示信息", "请选中要添加的模板！", MessageBoxButtons.OK, MessageBoxIcon.Info);
                    messBox.Show();
                    ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messBox);
                    return;
                }
                tempSelTreeObjectlst.Add(tnode);
                // Rebinding refreshes the grid. Selecting the new row raises SelectionChanged,
                // which shows its parameters.
                gdTemplate.ItemsSource = null;
                gdTemplate.ItemsSource = tempSelTreeObjectlst;
                gdTemplate.SelectedItem = tnode;
            }
        }

        /// <summary>
        /// The parameter grid is cleared before removal, so it never shows the parameters of a
        /// removed row.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var item = gdTemplate.SelectedItem as TreeNode;
            if (item != null)
            {
                gdTemplateParam.ItemsSource = null;
                tempSelTreeObjectlst.Remove(item);
            }
        }

        /// <summary>
        /// Replaces the contents of the caller's list with the working items (the same references)
        /// and then empties the working list. A second Save with nothing added in between therefore
        /// leaves the caller's list empty.
        /// </summary>
        public void Save()
        {
            if (tempSelTreeObjectlst != null && SrcSelTreeObjectlst != null)
            {
                SrcSelTreeObjectlst.Clear();
                foreach (var item in tempSelTreeObjectlst)
                {
                   SrcSelTreeObjectlst.Add(item);
                }
                tempSelTreeObjectlst.Clear();
            }
        }

        /// <summary>
        /// The Delete key removes the row like btnDel_Click, but it does not clear the parameter
        /// grid first.
        /// </summary>
        private void gdTemplate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (gdTemplate.SelectedItem == null)
                {
                    return;
                }
                TreeNode item = gdTemplate.SelectedItem as TreeNode;
                tempSelTreeObjectlst.Remove(item);
            }
        }

        /// <summary>
        /// TemplateParamType maps the parameter's Type to a type name, which is instantiated from
        /// this assembly. An empty name means the type has no editor, and nothing opens. The dialog
        /// receives the parameter as an Expression (AliasName as Name, ValueData as Value). A
        /// missing selection throws at current.Type.
        /// </summary>
        private void btnModifyParamValue_Click(object sender, RoutedEventArgs e)
        {
            var current = gdTemplateParam.SelectedItem as TreeNodeParam;
            string ChildWindowTypeName = TemplateParamType.GetUIByValue(current.Type);
            if (string.IsNullOrEmpty(ChildWindowTypeName)) { return; }
            Assembly _currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            MyDialogChildWindow = _currentAssembly.CreateInstance(ChildWindowTypeName) as MyExpressChildWindow;//自定义弹出教据框
            MyDialogChildWindow.Kind = current.Type;
            Expression expression = new Expression(null);
            expression.Name = current.AliasName;
            expression.Value = current.ValueData;
            MyDialogChildWindow.ExpressionKeyValue = expression;
            // Each click creates a new dialog in this field and subscribes this control to its
            // callback.
            MyDialogChildWindow.DoBackExpression += new MyExpressChildWindow.DoThingCallBack(MyDialogChildWindow_DoBackExpression);
            MyDialogChildWindow.Show();
        }

        /// <summary>
        /// Writes into whichever parameter row is selected when the dialog returns. AliasName falls
        /// back to the value when the name is empty: Name "" with Value "3" gives AliasName "3".
        /// Reassigning ItemsSource redraws the rows with the new values.
        /// </summary>
        private void MyDialogChildWindow_DoBackExpression(Expression expression)
        {
            var current = gdTemplateParam.SelectedItem as TreeNodeParam;
            var lstParam = gdTemplateParam.ItemsSource as List<TreeNodeParam>;
            current.ValueData = expression.Value;
            current.AliasName = string.IsNullOrEmpty(expression.Name)?expression.Value:expression.Name;
            gdTemplateParam.ItemsSource = null;
            gdTemplateParam.ItemsSource = lstParam;
            gdTemplateParam.SelectedItem = current;
        }

        /// <summary>
        /// Position of the first empty parameter found by the last CheckParamValue. After a passing
        /// check it holds 0 and 0.
        /// </summary>
        private TemplateParamError errorMess;
        /// <summary>
        /// Scans templates in order and, within each, parameters in order. It stops at the first
        /// null or empty ValueData, records its indices, shows a message and returns false. An
        /// empty third parameter on the second template records 1 and 2. An empty working list
        /// returns true.
        /// </summary>
        public bool CheckParamValue()
        {
            errorMess = new TemplateParamError();
            for (int i = 0; i < tempSelTreeObjectlst.Count; i++)
            {
                for (int j = 0; j < tempSelTreeObjectlst[i].TreeNodeParamlst.Count; j++)
                {
                    if (string.IsNullOrEmpty(tempSelTreeObjectlst[i].TreeNodeParamlst[j].ValueData))
                    {
                        errorMess.TemplateIndex = i;
                        errorMess.TemplateParamIndex = j;
                        var messBox = new MessageBoxWindow("提示信息", "选择的模板所有参数不能为空！", MessageBoxButtons.OK, MessageBoxIcon.Info);
                        messBox.Show();
                        ChildWindowOverlay.HideChildWindowOverlay(CurrentWinInfo.CurrentParentWindow != null ? CurrentWinInfo.CurrentParentWindow : CurrentWinInfo.CurrentUnitWindow, messBox);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The template row is selected first so that SelectionChanged rebinds the parameter grid;
        /// only then can the parameter index be selected in the right list.
        /// </summary>
        public void TurnToParamNullValue()
        {
            if (errorMess != null)
            {
                gdTemplate.SelectedIndex = errorMess.TemplateIndex;
                gdTemplateParam.SelectedIndex = errorMess.TemplateParamIndex;
            }
        }
    }
    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged.
    /// </summary>
    public class TemplateParam : System.ComponentModel.INotifyPropertyChanged
    {
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _type;

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// One-way converter from parameter type keywords to fixed display labels. Null or unknown
    /// keywords give an empty string. ConvertBack throws, so it suits only one-way bindings.
    /// </summary>
    public class ParamConvert : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string _value = "";
            if (value != null)
            {
                string s = value.ToString();
                switch (s)
                {
                    case "object":
                        _value = "表达式";
                        break;
                    case "string":
                        _value = "字符串";
                        break;
                    case "int":
                        _value = "数字";
                        break;
                    case "kind":
                        _value = "部门类型";
                        break;
                    case "level":
                        _value = "部门级别";
                        break;
                    case "role":
                        _value = "角色";
                        break;
                    case "list":
                        _value = "列表";
                        break;
                    case "unit":
                        _value = "流程环节";
                        break;
                    case "ld":
                        _value = "领导";
                        break;
                }
            }
            return _value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
    /// <summary>
    /// Row indices into the working template list and into that template's parameter list.
    /// </summary>
    public class TemplateParamError
    {
        public int TemplateIndex { get; set; }
        public int TemplateParamIndex { get; set; }
    }
}
