/*
 * Extension methods that show or hide a custom error on any FrameworkElement by binding its Tag
 * two-way to the ValidationError property of a CustomizeValidation instance. SetValidation must
 * come first, because the raise and clear methods find that binding on Tag and do nothing without
 * it. Raising sets ShowErrorMessage and pushes Tag back to the source; the setter then throws, and
 * ValidatesOnExceptions turns that into a validation error on the element. Clearing pushes again
 * with the flag off, so the update succeeds and the error is removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace VALRELIO.Workflow.Designer
{
    public static class ValidationExtension
    {
        public static void SetValidation(this FrameworkElement frameworkElement, string message)
        {
            if (frameworkElement == null)
                return;
            CustomizeValidation cv = new CustomizeValidation(message);
            Binding binding = new Binding("ValidationError")
            {
                Mode = BindingMode.TwoWay,
                NotifyOnValidationError = true,
                ValidatesOnExceptions = true,
                Source = cv
            };
            // This replaces whatever Tag held or was bound to before.
            frameworkElement.SetBinding(FrameworkElement.TagProperty, binding);
        }

        public static void RaiseValidationError(this FrameworkElement frameworkElement)
        {
            //在对应FrameworkElement的Tag属性上获取Binding对象.
            BindingExpression be = frameworkElement.GetBindingExpression(FrameworkElement.TagProperty);
            if (be != null)
            {
                ((CustomizeValidation)be.DataItem).ShowErrorMessage = true;
                be.UpdateSource();//通过调用UpdateSource, 强制让绑定在目标属性上的Binding表达式对象,通知其Source属相,也就是
                //CustomValidation自定义类产生自定义验证错误,如果是错误不清除的话, 控件会一直在鼠标
                //Mouse over的时候, 显示出自定义验证错误的消息
            }
        }

        public static void ClearValidationError(this FrameworkElement frameworkElement)
        {
            if (frameworkElement == null)
                return;
            BindingExpression be = frameworkElement.GetBindingExpression(FrameworkElement.TagProperty);
            if (be != null)
            {
                //Do not show error message in mouse over.
                ((CustomizeValidation)be.DataItem).ShowErrorMessage = false;
                be.UpdateSource();
            }
        }
    }
}
