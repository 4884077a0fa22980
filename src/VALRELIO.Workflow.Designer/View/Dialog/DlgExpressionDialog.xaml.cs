/*
 * Child window around an expression editor control. Options set before showing are copied to the
 * editor when the window loads. OK reads the editor's full text and writes it to each target that
 * is set: the edit TextBox, ExpressionKeyValue (followed by OperateDoBackExpression), SrcCondition
 * and the DoBackValue event. Cancel and Escape close the window with DialogResult false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;
namespace VALRELIO.Workflow.Designer
{
    public partial class DlgExpressionDialog : MyExpressChildWindow
    {
        private string _ExpressValue;
        private TextBox _ExpressionEditObject = new TextBox();
        public bool IsBtnName { get; set; }
        /// <summary>
        /// The setter writes into the editor's current selection, replacing selected text or
        /// inserting at the caret, rather than replacing the whole text. A null value writes an
        /// empty string.
        /// </summary>
        public TextBox ExpressionEditObject 
        {
            get
            {
                return _ExpressionEditObject;
            }
            set
            {
                _ExpressionEditObject = value;
                controlExpression.txtExpression.Selection.Text = value!=null?_ExpressionEditObject.Text:"";
            }
        }
        /// <summary>
        /// Like ExpressionEditObject, this writes into the editor's selection. Null leaves the
        /// editor unchanged.
        /// </summary>
        public string ExpressValue
        {
            get
            {
                return _ExpressValue;
            }
            set
            {
                _ExpressValue = value;
                if (_ExpressValue != null)
                {
                    controlExpression.txtExpression.Selection.Text = _ExpressValue;
                }
            }
        }
       
        public Condition SrcCondition { get; set; }
        public List<TreeNode> SrctreeNodeEntityEventsLst { get; set; }
        public bool IsEntityEvent { get; set; }
        public DlgExpressionDialog()
        {
            InitializeComponent();
            this.MouseRightButtonDown += new MouseButtonEventHandler(CloseRightKey);
            this.Loaded += new RoutedEventHandler(DlgExpressionDialog_Loaded);     
        }
        /// <summary>
        /// Marks the right-button press handled so it goes no further.
        /// </summary>
        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// ExpressionKeyValue and SrcCondition are passed to the editor only when set, so otherwise
        /// its own values stay.
        /// </summary>
        void DlgExpressionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            controlExpression.IsBtnName = IsBtnName;          
            controlExpression.FunctionType = "Expression";
            controlExpression.SrctreeNodeEntityEventsLst = SrctreeNodeEntityEventsLst;
            controlExpression.IsEntityEvent = IsEntityEvent;
            controlExpression.IsSaveTemplate = false;
            if (ExpressionKeyValue != null)
            {
                controlExpression.ExpressionKeyValue = ExpressionKeyValue;
            }
            if (SrcCondition != null)
            {
                controlExpression.SrcCondition = SrcCondition;
            }           
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectAll makes Selection.Text return the entire expression instead of just the
            // user's selection.
            controlExpression.txtExpression.SelectAll();
            string strExpression = controlExpression.txtExpression.Selection.Text;
            if (_ExpressionEditObject != null)
            {
                _ExpressionEditObject.Text = strExpression;
            }
            if (ExpressionKeyValue != null)//变量构建器
            {
                ExpressionKeyValue.Value = strExpression;
                OperateDoBackExpression();
            }
            if (SrcCondition != null)
            {
                // Writes to the condition the editor holds, which is the SrcCondition object
                // passed in on Loaded.
                controlExpression.SrcCondition.Value = strExpression;
            }
            if(DoBackValue!=null)
            {
                DoBackValue(strExpression);
            }
           
            DialogResult = true;
        }
        public event DoThingCallBack DoBackValue;
        public delegate void DoThingCallBack(string value);
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }       
    }
}
