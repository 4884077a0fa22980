/*
 * Shows a dialog that lists the non-input properties of the current process, followed by those of
 * CurrentNode when it is set, and appends the user's choice to the caller-supplied SrcPropertyLst.
 * The user can tick check boxes and press OK, or double-click a row to add only that row's
 * property. Both paths raise OkClicked and then set DialogResult to true, while Cancel and Escape
 * set it to false and leave the list alone. SrcPropertyLst is only appended to, so the caller must
 * assign it before the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Designer;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.Designer
{
  public partial class DlgBackWriteProperty : MyDlgChildWindow
  {
    /// <summary>
    /// Position and time of the previous left-button release on a row, used to detect a
    /// double-click.
    /// </summary>
    Point upPoint = new Point(0, 0);
    /// <summary>
    /// Largest pixel gap on each axis, exclusive, between two releases that still count as a
    /// double-click: gaps of 2.9 pass, a gap of 3 does not.
    /// </summary>
    public const double DBClickPoint = 3;
    List<PropertyExpand> dgPropertyLst;
    DateTime clickTime;

    public event EventHandler OkClicked;

    public Node CurrentNode { get; set; }
    public List<Property> SrcPropertyLst { get; set; }



    public DlgBackWriteProperty()
    {
      InitializeComponent();
      this.MouseRightButtonDown += CloseRightKey;
      dgPropertyLst = new List<PropertyExpand>();
      this.Loaded += new RoutedEventHandler(DlgBackWriteProperty_Loaded);
    }

    private void CloseRightKey(object sender, MouseButtonEventArgs e)
    {
        //加上这一句将不会出现右键硬是弹出右键菜单
        e.Handled = true;
    }

  

    void DlgBackWriteProperty_Loaded(object sender, RoutedEventArgs e)
    {
      // The list is rebuilt on every Loaded, so showing the dialog again does not duplicate rows.
      // Process properties come first, then the node's.
      dgPropertyLst.Clear();

      foreach (var item in AppStatic.FlowChartObject.process.Properties)
      {
        if (item.IsInput == false)
        {
          PropertyExpand _data = new PropertyExpand();
          _data.IsChecked = false;
          _data.Property = item;
          dgPropertyLst.Add(_data);
        }
      }
      if (CurrentNode != null )
      {
         foreach (var item in CurrentNode.Properties)
         {
           if (item.IsInput == false)
           {
             PropertyExpand _data = new PropertyExpand();
             _data.IsChecked = false;
             _data.Property = item;
             dgPropertyLst.Add(_data);
           }
         }
      }

          // Clearing ItemsSource first makes the grid rebind even though the same list instance is
          // assigned again.
          dgProperty.ItemsSource = null;
          dgProperty.ItemsSource = dgPropertyLst;
    }
    private void dgProperty_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        // Removing before adding keeps at most one handler on a row when the grid loads that row
        // again.
        e.Row.MouseLeftButtonUp -= new MouseButtonEventHandler(Row_MouseLeftButtonUp);
        e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(Row_MouseLeftButtonUp);

    }

    private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        Point endPoint = e.GetPosition(Application.Current.RootVisual);
        // This is a double-click when the release comes within 300 ms of the previous one and
        // within 3 px of it on both axes. For example, releases at (100,50) and then (102,51) 200
        // ms later qualify.
        if ((DateTime.Now - clickTime) < TimeSpan.FromMilliseconds(300) &&
            Math.Abs(upPoint.X - endPoint.X) < DBClickPoint && Math.Abs(upPoint.Y - endPoint.Y) < DBClickPoint)
        {
            // The selected item is the row chosen by the first click, not necessarily the sender
            // row.
            PropertyExpand _data = dgProperty.SelectedItem as PropertyExpand;

            if (_data != null)
            {
                if (_data.Property != null)
                {
                    SrcPropertyLst.Add(_data.Property); 

                    if (OkClicked != null)
                    {
                        OkClicked(this, new EventArgs());
                    }
                 
                    DialogResult = true;
                   
                }
            }

        }
        // The position and time are updated on every release, including the one that completed a
        // double-click.
        upPoint = endPoint;
        clickTime = DateTime.Now;
        e.Handled = true;

    }
    

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
      CheckBox c;
      PropertyExpand _data;


      foreach (var item in dgProperty.ItemsSource)
      {

        // Rows with generated cells are read from their visible check box. Other rows fall back to
        // the item's IsChecked flag, which CBAll_Click keeps in step.
        if (dgProperty.Columns[0]!=null && dgProperty.Columns[0].GetCellContent(item) != null)
        {
          c = dgProperty.Columns[0].GetCellContent(item).FindName("ck") as CheckBox;
          _data = (PropertyExpand)item;
          if (c.IsChecked==true && _data !=null )
          { 
              SrcPropertyLst.Add(_data.Property);
          }
        }
        else if (((PropertyExpand)item).IsChecked)
        {
          SrcPropertyLst.Add(((PropertyExpand)item).Property);
        }

      }

      if (OkClicked != null)
      {
        OkClicked(this, new EventArgs());
      }
      this.DialogResult = true;


    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
    }

    private void CBAll_Click(object sender, RoutedEventArgs e)
    {
      if (dgProperty.ItemsSource != null )
      {
        if (CBAll.IsChecked.Value == true)
        {


          // The data flag and any visible check box are both set, because OKButton_Click reads the
          // check box for rows whose cells exist.
          foreach (var item in dgProperty.ItemsSource)
          {
            ((PropertyExpand)item).IsChecked = true;
            if (dgProperty.Columns[0] != null && dgProperty.Columns[0].GetCellContent(item) != null)
            {
              CheckBox c = dgProperty.Columns[0].GetCellContent(item).FindName("ck") as CheckBox;

              c.IsChecked = true;

            }

          }
        }
        else
        {
          foreach (var item in dgProperty.ItemsSource)
          {
            ((PropertyExpand)item).IsChecked = false;
            if (dgProperty.Columns[0] != null && dgProperty.Columns[0].GetCellContent(item) != null)
            {
              CheckBox c = dgProperty.Columns[0].GetCellContent(item).FindName("ck") as CheckBox;

              c.IsChecked = false;

            }

          }
        }
      }
    }

    private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
    {
      // Escape behaves the same as Cancel.
      if (e.Key == Key.Escape)
      {
        this.DialogResult = false;
      }
    }
  }
}
