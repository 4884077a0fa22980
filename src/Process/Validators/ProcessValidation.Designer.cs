using System;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Designer;

namespace VALRELIO.Workflow.Process.Validators
{
    /// <summary>
    /// 流程校验：设计器中显示校验失败信息（Silverlight 设计器编译，流程库不编译）
    /// </summary>
    public static partial class ProcessValidation
    {
        static partial void ShowValidateError(Exception ex)
        {
            AppStatic.DocumentModel.UI.ShowMessage("校验失败：" + ex.Message, null, true, null, MessageBoxIcon.Error, null, 800d, 500d);
        }
    }
}
