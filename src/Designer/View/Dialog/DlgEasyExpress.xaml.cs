/*
 * Edits a Condition through a working copy. On load, SrcCondition is cloned into TempCondition,
 * and the embedded easy-expression control edits that copy. OK saves the control, clones the copy
 * back onto SrcCondition and raises DoBackCondition with it. Cancel and Escape close without
 * cloning back, so SrcCondition keeps what it had. The advanced button opens DlgExpressionDialog
 * on the same TempCondition, and a flag records that this happened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Designer
{
    public partial class DlgEasyExpress : MyDlgChildWindow
    {

        /// <summary>
        /// Working copy, created anew on each Loaded; all edits land here until OK copies them
        /// back.
        /// </summary>
        private Condition TempCondition;
        public Condition SrcCondition{set;get;}
       
        /// <summary>
        /// Backing delegate for DoBackCondition; OK invokes it with SrcCondition after the
        /// copy-back, and only when a handler is attached.
        /// </summary>
        private event DoThingCallBack fd;
        public event DoThingCallBack DoBackCondition
        {
            add
            {
                fd += value;
            }
            remove
            {
                fd -= value;
            }
        }
        /// <summary>
        /// Once set by the advanced button it stays true for this dialog's lifetime, which stops OK
        /// from clearing an item-less TempCondition.
        /// </summary>
        bool isClickbtnSenior = false;
       
        public DlgEasyExpress()
        {
            InitializeComponent();
            // Right-button presses are marked handled so they stop routing past this window.
            this.MouseRightButtonDown += CloseRightKey;
            this.Loaded += new RoutedEventHandler(DlgEasyExpress_Loaded);
        }

        private void CloseRightKey(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// SrcCondition and the entity-event properties are read here, so the caller must set them
        /// before the dialog loads; TempCondition starts as a "true" condition before
        /// CloneCondition is applied from SrcCondition.
        /// </summary>
        void DlgEasyExpress_Loaded(object sender, RoutedEventArgs e)
        {
            //进来先创建临时条件model
            TempCondition = new VALRELIO.Workflow.Process.Common.Condition("true");
            CloneTools.CloneCondition(SrcCondition, TempCondition, AppStatic.FlowChartObject.process);

            controlEasyExpression.TemplateType = "Expression";
            controlEasyExpression.SrctreeNodeEntityEventsLst = SrctreeNodeEntityEventsLst;
            controlEasyExpression.IsEntityEvent = IsEntityEvent;

            // The control gets the copy, not SrcCondition, which is why Cancel discards its edits.
            controlEasyExpression.SrcCondition = TempCondition;
            

        }
        public List<TreeNode> SrctreeNodeEntityEventsLst { get; set; }
        public bool IsEntityEvent { get; set; }

        /// <summary>
        /// With a null SrcCondition nothing is saved or reported, yet the dialog still closes with
        /// true.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (SrcCondition != null)
            {
                //1.保存当前控件
                controlEasyExpression.Save();
                // Example: the user removed every item and never opened the advanced dialog, so
                // Items.Count is 0 and the flag is false, and the copy is cleared before
                // copy-back; after the advanced dialog was opened this clear is skipped.
                if (TempCondition.Items.Count <= 0 && !isClickbtnSenior)
                {
                    TempCondition.Clear();
                }
                //2.把临时条件model克隆给原条件
                CloneTools.CloneCondition(TempCondition, SrcCondition, AppStatic.FlowChartObject.process);
                //3.执行回调函数
                if (fd != null)
                {
                    fd(SrcCondition);
                }
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// The flag is set even when SrcCondition is null and the advanced window gets no
        /// condition; otherwise that window holds the same TempCondition object, so what it writes
        /// there reaches SrcCondition only through this dialog's OK.
        /// </summary>
        private void btnSenior_Click(object sender, RoutedEventArgs e)
        {
            isClickbtnSenior = true;
            DlgExpressionDialog ExpWindow = new DlgExpressionDialog();
            if(SrcCondition!=null)
            {
                ExpWindow.SrcCondition=TempCondition;//传入当前临时条件
                ExpWindow.IsBtnName = true;
            }
            ExpWindow.Show();
        }        

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;            
        }

        /// <summary>
        /// Escape closes exactly as Cancel does: DialogResult false and no copy-back.
        /// </summary>
        private void ChildWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {

                this.DialogResult = false;
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            controlEasyExpression.ClearData();
        }

        /// <summary>
        /// Handlers receive SrcCondition after it has been overwritten from the working copy.
        /// </summary>
        public delegate void DoThingCallBack(Condition condition);
    }
}
