/*
 * Lets the user pick signals for a text box, whose contents are a semicolon-separated list of
 * names. On load, the box's text is split on ';'. Each signal in AllSignal becomes a row, checked
 * when its name appears in that list, and names from the text that are not in AllSignal are
 * appended as checked rows. OK writes the checked names back joined by ';', while a double-click
 * replaces the text with the clicked row's name alone. txtSignal must be set before OK or a row
 * double-click, since both write to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgSignalDialog : MyDlgChildWindow
    {
        /// <summary>
        /// Text box the signal list is read from on load and written to on OK or double-click.
        /// </summary>
        public TextBox txtSignal { get; set; }
        public ObservableCollection<SingnalData> SingnalDataLst { get; set; }
        /// <summary>
        /// Names parsed from txtSignal; stays null when the text is empty.
        /// </summary>
        private string[] arryTextSlg;
        public const Double DBClickPoint = 3;
        private Point upPoint = new Point(0, 0);
        private DateTime clickTime;

        public DlgSignalDialog()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgSignalDialog_Loaded);
        }
        // 右键需求不论鼠标在控件的哪个位置
        void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        void DlgSignalDialog_Loaded(object sender, RoutedEventArgs e)
        {
            SingnalDataLst = new ObservableCollection<SingnalData>();
            if (txtSignal != null && !string.IsNullOrEmpty(txtSignal.Text))
            {
                // Example: "A;B" gives the names A and B.
                arryTextSlg = txtSignal.Text.Split(';');
            }
            // Known signals are added first and user signals after them; AddUserSlg relies on
            // arryTextSlg having been set just above.
            AddDefaultSlg();
            AddUserSlg();
            // ItemsSource is cleared before being reassigned, so the grid binds to the new
            // collection afresh.
            dgSingle.ItemsSource = null;
            dgSingle.ItemsSource = SingnalDataLst;
        }

        /// <summary>
        /// 增加默认信号
        /// </summary>
        private void AddDefaultSlg()
        {
            var slglist = AppStatic.FlowChartObject.process.AllSignal;
            foreach (var m in slglist)
            {
                var single = new SingnalData();
                single.Name = m.Name;
                // Matching is an exact string comparison against the parsed names.
                if (arryTextSlg != null && arryTextSlg.Contains(m.Name))
                {
                    single.IsChecked = true;
                }
                SingnalDataLst.Add(single);
            }
        }
        /// <summary>
        /// 增加自定义信号
        /// </summary>
        private void AddUserSlg()
        {
            if (txtSignal != null && !string.IsNullOrEmpty(txtSignal.Text))
            {
                var slglist = AppStatic.FlowChartObject.process.AllSignal;
                // arryTextSlg is non-null here, because the same condition that guards this block
                // guarded the split in the Loaded handler.
                foreach (var item in arryTextSlg)
                {
                    var userSlg = slglist.FirstOrDefault(p => p.Name == item);
                    if (userSlg == null)
                    {
                        SingnalData single = new SingnalData();
                        single.IsChecked = true;
                        single.Name = item;
                        SingnalDataLst.Add(single);
                    }
                }
            }
        }

        private void dgSingle_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //流的单击事件，由dataGrid的Row产生
            e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        }

        void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //处理双击
            Point p = e.GetPosition(Application.Current.RootVisual);
            // Same double-click rule as the process dialog: under 300 ms apart and less than
            // DBClickPoint apart on each axis.
            if (DateTime.Now - clickTime < TimeSpan.FromMilliseconds(300) && Math.Abs(this.upPoint.X - p.X) < DBClickPoint
                && Math.Abs(this.upPoint.Y - p.Y) < DBClickPoint)
            {
                SingnalData singleMode = dgSingle.SelectedItem as SingnalData;
                if (singleMode != null)
                {
                    // The whole text is replaced by this one name, so any other checked signals
                    // are dropped.
                    txtSignal.Text = string.IsNullOrEmpty(singleMode.Name) ? "" : singleMode.Name;
                    DialogResult = true;
                }
            }
            this.upPoint = p;
            this.clickTime = DateTime.Now;
            e.Handled = true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            string signaltName = "";
            foreach (SingnalData  data in SingnalDataLst)
            {
                if (data.IsChecked)
                {
                    signaltName = signaltName + data.Name + ";";
                }
            }
            // Example: with A and C checked, the loop builds "A;C;", which becomes "A;C"; with
            // nothing checked, the text becomes empty.
            signaltName =signaltName.TrimEnd(';');
            txtSignal.Text = signaltName;
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CBAll_Click(object sender, RoutedEventArgs e)
        {
            if (dgSingle.ItemsSource != null)
            {
                if (CBAll.IsChecked.Value)
                {
                    foreach (object item in dgSingle.ItemsSource)
                    {
                        ((SingnalData)item).IsChecked = true;
                        // SingnalData has plain auto-properties with no change notification, so
                        // the visible checkbox named "ck" in the first column is set by hand as
                        // well. Rows whose cell content is null are skipped, but their model flag
                        // has already been set.
                        var c = dgSingle.Columns[0];
                        if (c == null || c.GetCellContent(item) == null)
                        {
                            continue;
                        }
                        var cb = c.GetCellContent(item).FindName("ck")as CheckBox;
                        cb.IsChecked = true;
                    }
                }
                else
                {
                    foreach (object item in dgSingle.ItemsSource)
                    {
                        ((SingnalData)item).IsChecked = false;
                        var c = dgSingle.Columns[0];
                        if (c == null || c.GetCellContent(item) == null)
                        {
                            continue;
                        }
                       var cb= c.GetCellContent(item).FindName("ck")as CheckBox;
                       cb.IsChecked = false;
                    }
                }
            }
        }

        void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the dialog as a cancel, leaving the text box unchanged.
                DialogResult = false;
            }
        }
    }

    //信号值
    public class SingnalData
    {
        public string Name
        {
            get;
            set;
        }
        public bool IsChecked
        {
            get;
            set;
        }
    }
}
