using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// ValrelioGroupBoxControl
    /// @说明:带标题的分组框控件
    /// @版本:1.0
    /// @创建时间:2012-12-03
    /// </summary>
    public class GroupBoxControl : ContentControl
    {
        public GroupBoxControl()
        {
            // Makes the control use the default style and template keyed by this type.
            DefaultStyleKey = typeof(GroupBoxControl);
        }

        /// <summary>
        /// Backed by TitleProperty, which is registered with no metadata, so the default is null
        /// and there is no change callback.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(GroupBoxControl), null);
    }
}
