/*
 * Edits one CallActivity node through a two-step wizard dialog that works on a cloned copy. When
 * the window loads, it reads the node from NodeContext and clones it into tempCallActivity. It
 * then hands that copy to a general page and a sub-process page, shows the general page, and gives
 * the window and the page list to controllerTool. Save first has controllerTool commit the page on
 * screen, then passes the copy and the original Unit to NodeHandler.SaveAfter. If the context
 * holds no CallActivity, loading stops and none of this is set up.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Activities;

namespace VALRELIO.Workflow.Designer
{
    public partial class FrmCallActivityWizard : WizardContainer
    {
        #region 实体声明

        /// <summary>
        /// 这个集合(controllerTool 向导容器背后的控制类 将该集合转换成左边的可点击条目)
        /// </summary>
        private List<WizardSetp> frmlst;
        #endregion

        /// <summary>
        /// 公共实体对象值
        /// </summary>
        private CallActivity _unit;
        /// <summary>
        /// Setting Unit also retitles the window: a node named "Review" gives "Review  向导属性"; a
        /// null value leaves the previous title in place.
        /// </summary>
        public CallActivity Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                if (_unit != null)
                    this.Title = string.Format("{0}", _unit.Name + "  向导属性");
            }
        }


        //1.获取父窗口传过来的值(构造)
        public FrmCallActivityWizard(ViewDilalogParam param)
            : base(param)
        {
            this.InitializeComponent();
            // Registers this dialog in the shared CurrentWinInfo state during construction, before
            // Loaded runs.
            CurrentWinInfo.CurrentUnitWindow = this;
            // Swallows right clicks on the window; the base constructor hooks a handler that does
            // the same.
            this.MouseRightButtonDown+=new MouseButtonEventHandler(CloseRightKey);

            // Pages are built in Loaded rather than here, after the base constructor has already
            // stored NodeContext.
            this.Loaded+=new RoutedEventHandler(DlgCallActivityWizard_Loaded);

        }
        void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Working copy that both pages edit; it stays null if loading returned early.
        /// </summary>
        CallActivity tempCallActivity;
        //2.初始化
        private void DlgCallActivityWizard_Loaded(object sender, RoutedEventArgs e)
        {
            //1.获取父窗口传过来的值
            bool isSuccess = this.IsGetNodeFormNodeContext();
            if (!isSuccess)
            {
                return;
            }
            //2.初始化
            tempCallActivity = new CallActivity();
            //3.拷贝副本
            CloneTools.CloneNode<CallActivity>(this.Unit, tempCallActivity, false, true);

            //5.创建一个跟本身一样的对象
            PgProcessBase pgProcessBase = new PgProcessBase() { ReceiveNode = tempCallActivity };
            // Both pages share tempCallActivity, so edits on one page are visible on the other
            // while Unit stays untouched until Save.
            PgCallElement pgCallActivity = new PgCallElement() { ReceiveCallActivity = tempCallActivity };

            //6.添加到List集合
            frmlst = new List<WizardSetp>();
            // List order is the step order controllerTool presents: the general page first, the
            // sub-process page second.
            frmlst.Add(pgProcessBase);
            frmlst.Add(pgCallActivity);
            DisplayFrmStep(pgProcessBase);
            //8.向控制器传递参数(1.向导类, 2.向导集合)
            controllerTool.FrmWizard = this;
            // controllerTool is wired last, once every page exists.
            controllerTool.Frmlst = frmlst;
        }
        /// <summary>
        /// 1.获取父窗口传过来的值
        /// </summary>
        private bool IsGetNodeFormNodeContext()
        {
            bool isSuccess = false;//忽略返回值
            // Returns true only when NodeContext is set and its Node is a CallActivity; as a side
            // effect it assigns Unit, so a node of another type leaves Unit null.
            if (NodeContext == null)
            {
                return isSuccess = false;
            }
            //1.1这一个一起(一次性赋值,windowInfo)
            Unit = NodeContext.Node as CallActivity;
            if (Unit == null)
            { isSuccess = false; }
            else { isSuccess = true; }
            return isSuccess;
        }

        //6.根据List中的WizardSetp，切换页面
        public override void DisplayFrmStep(WizardSetp frmStep)
        {
            //页面跳转
            this.controlContent.Content = frmStep;
            // Overrides the empty WizardContainer hook; a page of any type other than the two
            // built here clears the header label.
            if (frmStep is PgProcessBase)
            {
                this.labDiscripInfo.Text = "常规";
            }
            else if (frmStep is PgCallElement)
            {
                this.labDiscripInfo.Text = "子流程";
            }
            else
            {
                this.labDiscripInfo.Text = "";
            }
        }

        /// <summary>
        /// 7.所有向导完成后点击"确定"按钮后操作(用法：调用控制器父类方法,走到最后再修改)
        /// 1.将修改过后的值赋值给原来的节点对象
        /// 2.关闭对话框(从向导确定所作的修改)
        /// </summary>
        public override void Save()
        {
            //1.调用基类方法
            controllerTool.SaveCurrentPage();

            //2.调用赋值工具类
            //经过CloneNode：1.ID会改变 2.NodeAttribute
            NodeHandler.SaveAfter(tempCallActivity, Unit,this);
        }


    }
}
