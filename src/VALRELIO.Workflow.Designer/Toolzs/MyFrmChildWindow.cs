/*
 * Base dialog for designer windows, built on ChildWindow. The parameter constructor stores the
 * dialog parameter, copies its Node into Result, clears the shared CurrentNodeEntity collection,
 * and hooks Esc, right-click and closing handlers. Pressing Esc closes with a false result, and
 * closing without isSave set calls NodeHandler.CancelAfter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace VALRELIO.Workflow.Designer
{
    public class MyFrmChildWindow : ChildWindow
    {

        public ViewDilalogParam NodeContext
        {
            get { return _viewParam; }
            set { _viewParam = value; }
        }

        public ViewDialogResult Result
        {
            get { return _result; }
            set { _result = value; }
        }

        /// <summary>
        /// This constructor hooks none of the handlers and leaves CurrentNodeEntity untouched.
        /// </summary>
        public MyFrmChildWindow() : base()
        {

        }

        /// <summary>
        /// 构造（可传出结果值）
        /// </summary>
        /// <param name="viewParam"></param>
        public MyFrmChildWindow(ViewDilalogParam viewParam)
            : base()
        {
            // A null viewParam skips these two assignments, but the clear and the handler wiring
            // still run.
            if (viewParam != null)
            {
                NodeContext = viewParam;
                // Result is never null here because its field initializer runs before the
                // constructor body.
                Result.Node = viewParam.Node;
            }
            //界面还原成新的数据集合
            EntityAndPropertytransfers.CurrentNodeEntity.Clear();
            Closing += new EventHandler<System.ComponentModel.CancelEventArgs>(MyChildWindow_Closing);
            KeyUp+=new KeyEventHandler(MyChildWindow_KeyUp);
            MouseRightButtonDown+=new MouseButtonEventHandler(MyChildWindow_MouseRightButtonDown);
        }

        void MyChildWindow_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>  
        /// 子窗体按Esc关闭  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        void MyChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Setting DialogResult closes the ChildWindow, which raises Closing and so takes
                // the cancel path unless isSave is true.
                this.DialogResult = false;
            }
        }
        /// <summary>  
        /// 窗体关闭前  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void MyChildWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Code that closes after saving must set isSave to true first, or CancelAfter runs as
            // well.
            if (!isSave)
            {
                NodeHandler.CancelAfter(this);
            }
        }
        /// <summary>
        /// 自动验证界面输入(方便上层调用)
        /// </summary>
        public virtual void ValidaUI()
        {
        }

        #region "字段定义"
        private ViewDilalogParam _viewParam;
        //Mark:== 2014-11-25 判断是否按保存键关闭对话框
        public bool isSave = false;

        private ViewDialogResult _result = new ViewDialogResult();

        #endregion
    }
}
