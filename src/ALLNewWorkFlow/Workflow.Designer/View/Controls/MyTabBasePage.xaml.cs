/*
 * Base for tab pages: it holds a first-load flag, true until a caller sets it, and a virtual Save
 * that returns true unless a derived page overrides it.
 */
using System.Windows.Controls;

namespace VALRELIO.Workflow.Designer
{
    /// <SUMMARY>
    /// 操作控件的基础页面 
    /// </SUMMARY>
    public class MyTabBasePage : UserControl
    {
        /// <SUMMARY>
        /// 确认是否为第一次加载
        /// </SUMMARY>
        private bool _isFristLoad = true;
        public bool IsFristLoad
        {
            get { return _isFristLoad; }
            set { _isFristLoad = value; }
        }
        /// <SUMMARY>
        /// 保存
        /// </SUMMARY>
        public virtual bool Save() { return true; }

        public MyTabBasePage()
        {
            
        }
    }
}
