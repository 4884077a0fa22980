/*
 * Edits a name dictionary through a text box that shows its default-language value, plus a button
 * that opens a language dialog for the full set. Assigning SrcData fills the text box. SaveData
 * writes the box text back into the same dictionary through the two-argument
 * AppStatic.DefaultLanguageValue. While ReadOnly is set, saving does nothing, the button is hidden
 * and the border is removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClLanguageData : UserControl
    {
        #region 属性
        private bool _ReadOnly = false;
        private ProcessDictionary<string, Name> _dataObject;
        /// <summary>
        /// 数据源可能为ValueObjectList,UnitList，不可为空
        /// </summary>
        public ProcessDictionary<string, Name> SrcData
        {
            get
            {
                return _dataObject;
            }
            set
            {
                _dataObject = value;
                // Reads through the getter, so the text reflects the dictionary just assigned.
                edtData.Text = AppStatic.DefaultLanguageValue(SrcData);
            }
        }

        /// <summary>
        /// 只读属性
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                _ReadOnly = value;
                this.edtData.IsReadOnly = value;
                this.edtData.BorderThickness = new Thickness(value ? 0 : 1);
                this.btnData.Visibility =value?Visibility.Collapsed:Visibility.Visible;
               
            }
        }
        #endregion
        public ClLanguageData()
        {
            InitializeComponent();
        }
   
        #region 事件及方法
        /// <summary>
        /// 调增数据设置框以进入数据设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnData_Click(object sender, RoutedEventArgs e)
        {
            
            DlgLanguageSetDialog dialg = new DlgLanguageSetDialog();

            dialg.SrcNameLst = SrcData;
            // The dialog is handed the text box control itself rather than a copy of its current
            // text.
            dialg.TextBoxObject = edtData;
            dialg.IsVisbleExpress = false;//不显示表达式
            
            dialg.Show();
        }
        /// <summary>
        /// 保存数据，数据类型有名称、标识、地址、或变量值等多个类型
        /// </summary>
        public void SaveData()
        {
            // In read-only mode the dictionary keeps whatever it already held, whatever the text
            // box now shows.
            if (_ReadOnly)
                return;

            AppStatic.DefaultLanguageValue(SrcData, edtData.Text);//保存去除表达式的数据
        }  
        #endregion
    }
}
