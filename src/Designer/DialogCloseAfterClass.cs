/*
 * Plain data classes passed into and returned from property dialogs. ViewDilalogParam carries the
 * node, its validation results, the page type to show and the callback. The callback takes a
 * ViewDialogResult that reports cancellation, node XML, transition IDs and the grid refresh
 * request.
 */
using System;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 在执行 显示属性对话框前的参数
    /// </summary>
    public class ViewDialogBeforeParam
    {
        public String ProcessName { get; set; }
    }

    /// <summary>
    /// 执行对话框返回的参数
    /// </summary>
    public class ViewDialogResult
    {
        public Boolean AutoShowGuideDialog { get; set; }
        public Node Node { get; set; }
        public Boolean Cancel { get; set; }
        public String NodeXml { get; set; }
        public String TransitionTrueID { get; set; }
        public String TransitionFalseID { get; set; }
        /// <summary>
        /// 是否需要更新ModalTemplate变量表格
        /// </summary>
        public long RefreshTemplateGridForID { get; set; }

        public ViewDialogResult()
        {
            // Takes the global AutoShowGuideDialog value at construction, so later changes to the
            // global setting don't affect an existing result.
            AutoShowGuideDialog = AppStatic.AutoShowGuideDialog;
            Cancel = false;
            // 0 is the default set here.
            RefreshTemplateGridForID = 0;
        }
    }

    /// <summary>
    /// 执行对象是参数（记录节点信息和校验结果）
    /// </summary>
    public class ViewDilalogParam
    {
        public ProcessValidationResults ErrorsResults { get; set; }
        public Node Node { get; set; }
        /// <summary>
        /// Callback that receives the dialog's ViewDialogResult.
        /// </summary>
        public delegateDialogCloseAfter DialogCloseAfter { get; set; }

        /// <param name="node"></param>
        /// <param name="errorsResults"></param>
        /// <param name="dialogCloseAfter"></param>
        /// <param name="propertyType">0：基本属性设置、1：流程属性数据编辑 2：自动任务选择 3：人工任务选择、4：过程对象设置、5：过程对话框设置、6：高级、7：表单</param>
        public ViewDilalogParam(Node node, ProcessValidationResults errorsResults, delegateDialogCloseAfter dialogCloseAfter, int propertyType, Boolean autoShowGuideDialog)
        {
            Node = node;
            ErrorsResults = errorsResults;
            PropertyType = propertyType;
            AutoShowGuideDialog = autoShowGuideDialog;
            // Stores a new delegate bound to the passed callback's Invoke instead of the passed
            // delegate itself.
            DialogCloseAfter = dialogCloseAfter.Invoke;
        }
        public int PropertyType { get; set; }
        public Boolean AutoShowGuideDialog { get; set; }
        public delegate void delegateDialogCloseAfter(ViewDialogResult result);
    }
}
