/*
 * Adds three things to MyDlgChildWindow: an Expression value, a Kind string that starts empty, and
 * the DoBackExpression event. OperateDoBackExpression raises that event with ExpressionKeyValue as
 * it is at call time, and does nothing when no handler is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Designer
{
    public class MyExpressChildWindow : MyDlgChildWindow
    {

        private string _kind = "";
        public MyExpressChildWindow()
        {
        }

        public delegate void DoThingCallBack(Expression expression);
        public event DoThingCallBack DoBackExpression;

        public virtual Expression ExpressionKeyValue
        {
            get;
            set;
        }

        public string Kind
        {
            get { return _kind; }
            set { _kind = value; }

        }

        public void OperateDoBackExpression()
        {
            if (DoBackExpression != null)
            {
                DoBackExpression(this.ExpressionKeyValue);
            }
        }
    }
}
