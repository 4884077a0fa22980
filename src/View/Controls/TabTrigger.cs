/*
 * Hosts a trigger editor in a designer tab by handing its settings to the clTrigger control. When
 * Loaded fires, InitData copies IsDisplayTimer, ActionType and the Triggers list into the control.
 * Save delegates entirely to clTrigger and returns its result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 时间触发器
    /// </summary>
    public partial class TabTrigger : MyTabBasePage
    {
        #region 属性

        public ProcessList<Trigger> Triggers { get; set; }
        /// <summary>
        /// 活动类型
        /// </summary>
        public string ActionType { get; set; }
        /// <summary>
        /// 是否需要时间控件
        /// </summary>
        public bool IsDisplayTimer { get; set; }
        #endregion

        #region 初始化

        public TabTrigger()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabStart_Loaded);
        }

        void TabStart_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
        }

        /// <summary>
        /// The properties are copied when Loaded fires, so set them before then; later assignments
        /// are not forwarded until Loaded fires again.
        /// </summary>
        private void InitData()
        {
            clTrigger.IsDisplayTimer = IsDisplayTimer;
            clTrigger.ActionType = ActionType;
            clTrigger.Triggers = Triggers;
        }

        #endregion


        #region 公共方法

        /// <summary>
        /// 保存当前编辑数据
        /// </summary>
        public override bool Save()
        {
            return clTrigger.Save();

        }

        #endregion
    }
}
