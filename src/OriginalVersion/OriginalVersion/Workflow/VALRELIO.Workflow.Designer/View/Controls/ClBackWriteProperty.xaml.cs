/*
 * Lists the properties to be written back for a workflow node and lets the user add, delete and
 * edit their value expressions. Setting ReceivePropertyLst binds that list to the grid, after
 * tagging entries whose ID no longer exists among the process and node properties. CurrentNode
 * must be set first, or the grid is left unbound. Adding opens DlgBackWriteProperty with the
 * shared transferPropertyLst, and its OkClicked event copies the picked entries into
 * ReceivePropertyLst. Every edit rebinds the grid by setting ItemsSource to null and back, since a
 * plain List raises no change notices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Designer;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Runtime.Validation;

namespace VALRELIO.Workflow.Designer
{
  public partial class ClBackWriteProperty : UserControl
  {
    /// <summary>
    /// Dialog from the last Add click; a new one replaces it on each click.
    /// </summary>
    DlgBackWriteProperty dlgBackWriteProperty;
    /// <summary>
    /// Shared with the picker dialog, which appends the chosen properties to it; it is cleared
    /// before each dialog opens, so OkClicked sees only the new picks.
    /// </summary>
    System.Collections.Generic.List<Property> transferPropertyLst = new List<Property>();

#region 属性
    public Node CurrentNode { get; set; }


      private List<Property> _srcPropertyLst;
      /// <summary>
      /// The setter reinitializes the grid, so assigning the same list again repeats the
      /// deleted-tag check and the rebinding.
      /// </summary>
      public List<Property> ReceivePropertyLst
      {
          get { return _srcPropertyLst; }
          set
          {
              _srcPropertyLst = value;
              InitdgProperty();

          }

      }
#endregion
    public ClBackWriteProperty()
    {
      InitializeComponent();

    }
    /// <summary>
    /// Builds the set of known properties (process first, then current node) and tags each received
    /// property whose ID matches none of them. Does nothing for a null or empty list, or when
    /// CurrentNode is null.
    /// </summary>
    private void InitdgProperty()
    {
        if (ReceivePropertyLst != null && ReceivePropertyLst.Count > 0)
        {
            List<Property> allPropertylst = new List<Property>();
            foreach (var item in AppStatic.FlowChartObject.process.Properties)
            {
                allPropertylst.Add(item);
            }

            if (CurrentNode != null)
            {
                foreach (var item in CurrentNode.Properties)
                {
                    allPropertylst.Add(item);
                }
                foreach (var item in ReceivePropertyLst)
                {
                    var temp = allPropertylst.FirstOrDefault(p => p.ID ==item.ID);

                    // The Contains check stops the suffix from stacking: a missing "Out1" becomes
                    // "Out1(已删除)" on the first run and stays that way on later runs.
                    if (temp == null && !(item.Name.Contains("(已删除)")))
                    { 
                        item.Name = item.Name + "(已删除)";
                    }
                }

                // Clearing first forces the grid to re-read the same list instance.
                dgProperty.ItemsSource = null;
                dgProperty.ItemsSource = ReceivePropertyLst;

                // Selects the last row so the newest entry is visible.
                if(ReceivePropertyLst!=null && ReceivePropertyLst.Count>0){
                    dgProperty.SelectedItem = ReceivePropertyLst.Last();
                }
            }

         
        }
    }

    private void btnModifyContent_Click(object sender, RoutedEventArgs e)
    {
      var selectedProperty = dgProperty.SelectedItem as Property;
      if (selectedProperty == null)
        return;
      // Opens the expression editor prefilled with the selected value; the edited text comes back
      // through dialog_DoBackValue.
      DlgExpressionDialog dialog = new DlgExpressionDialog();
      dialog.DoBackValue += dialog_DoBackValue;
      dialog.ExpressValue = selectedProperty.Value;
      dialog.Show();

    }
    /// <summary>
    /// Writes the edited expression into whichever row is selected when the editor returns, then
    /// rebinds the grid and restores that selection.
    /// </summary>
    void dialog_DoBackValue(string value)
    {
      
      var selectedProperty = dgProperty.SelectedItem as Property;
      selectedProperty.Value = value;

      dgProperty.ItemsSource = null;
      dgProperty.ItemsSource = ReceivePropertyLst;

      dgProperty.SelectedItem = selectedProperty;
    }
    private void btnAddProperty_Click(object sender, RoutedEventArgs e)
    {
        transferPropertyLst.Clear();
      dlgBackWriteProperty = new DlgBackWriteProperty();
      dlgBackWriteProperty.CurrentNode = CurrentNode;
      dlgBackWriteProperty.SrcPropertyLst = transferPropertyLst;
      dlgBackWriteProperty.OkClicked += new EventHandler(dlgBackWriteProperty_OkClicked);
      dlgBackWriteProperty.Show();

    }


    /// <summary>
    /// Copies each picked property as a new object carrying only ID, Name and Type, so Value is not
    /// copied and later edits here don't touch the process or node property itself.
    /// </summary>
    void dlgBackWriteProperty_OkClicked(object sender, EventArgs e)
    {

      if (transferPropertyLst.Count > 0)
      {
          foreach (var item in transferPropertyLst)
          {
              var tempproperty = new VALRELIO.Workflow.Process.Common.Property() { ID = item.ID, Name = item.Name, Type = item.Type };
              ReceivePropertyLst.Add(tempproperty);
          }

          dgProperty.ItemsSource = null;
          dgProperty.ItemsSource = ReceivePropertyLst;

          if (ReceivePropertyLst != null && ReceivePropertyLst.Count > 0)
          {
              dgProperty.SelectedItem = ReceivePropertyLst.Last();
          }

       
      }
     
    }

    private void btnDeleteProperty_Click(object sender, RoutedEventArgs e)
    {
       // The neighbour to select is found before removal, because indices shift once the item is
       // gone.
       Property propertyAfter = null;
        // 获取上一条或者下一条数据
        int beforeIndex = dgProperty.SelectedIndex - 1;
        int nextIndex = dgProperty.SelectedIndex +1;
        // With three rows and the last one selected, nextIndex 3 is not below Count 3, so
        // beforeIndex 1 is used; with a single row, beforeIndex is -1 and nothing is selected
        // afterwards.
        if (ReceivePropertyLst.Count > nextIndex)
            propertyAfter = ReceivePropertyLst[nextIndex];
        else if (ReceivePropertyLst.Count >= beforeIndex && beforeIndex != -1)
            propertyAfter = ReceivePropertyLst[beforeIndex];

       var selectedProperty = dgProperty.SelectedItem as Property;
       ReceivePropertyLst.Remove(selectedProperty);

       dgProperty.ItemsSource = null;
       dgProperty.ItemsSource = ReceivePropertyLst;
       dgProperty.SelectedItem = propertyAfter ;
    }

    private void dgProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Delete is enabled only while a row is selected.
      btnDeleteProperty.IsEnabled = dgProperty.SelectedItems.Count > 0;

    }

    private void dgProperty_KeyDown(object sender, KeyEventArgs e)
    {
      //删除
      if (e.Key == System.Windows.Input.Key.Delete)
      {
        if (dgProperty.SelectedItem == null )
        {
          return;
        }
        // Reuses the button handler; it does not read the null event args.
        btnDeleteProperty_Click(this, null);
      }

    }

    public  ProcessValidationResults ErrorsResults { get; set; }//出错信息筛选后的列表

    /// <summary>
    /// Flags a row's value text box when a validation result's key equals the row's ObjectPath plus
    /// the path separator and "Value", compared case-insensitively. Column 3 must hold a template
    /// with a TextBox named txtValue; rows whose cell content is not available get no mark.
    /// </summary>
    private void dgProperty_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        if (ErrorsResults == null || ErrorsResults.Results == null)
            return;

        Property _data = null;
        TextBox tbContent = null;

        _data = e.Row.DataContext as Property;

        if (dgProperty.Columns[3] != null && dgProperty.Columns[3].GetCellContent(e.Row) != null)
        {
            tbContent = dgProperty.Columns[3].GetCellContent(e.Row).FindName("txtValue") as TextBox;
        }


        foreach (ValidationResult result in this.ErrorsResults.Results)
        {
            string ValidationUritemp = result.ValidationUri.Key;
            string itemUrl = _data.ObjectPath.ToLower() + Workflow.Common.Validators.ProcessPath.ProcessPathSeparator + "Value";
            if (ValidationUritemp.ToLower() == itemUrl.ToLower() && tbContent!=null)
            {
                ValidationExtension.SetValidation(tbContent, result.Message);
                ValidationExtension.RaiseValidationError(tbContent);
            }
        }
    }
  }
}
