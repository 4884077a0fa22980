/*
 * Forwards ParentEntitylst and Entitylst to the embedded clMainEnity control on Loaded and
 * delegates Save to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process;
using System.Windows.Controls.DataVisualization.Charting;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 主实体
    /// </summary>
    public partial class TabMainEntity : MyTabBasePage
    {
        #region 属性
        public ProcessList<Entity> ParentEntitylst { get; set; }

        public ProcessList<Entity> Entitylst { get; set; }
        #endregion
        public TabMainEntity()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabMainEntity_Loaded);
        }
        void TabMainEntity_Loaded(object sender, RoutedEventArgs e)
        {
            // The parent list goes first because setting Entitylst initializes the control at once
            // and may read ParentEntitylst[0].
            clMainEnity.ParentEntitylst = ParentEntitylst;
            clMainEnity.Entitylst = Entitylst;
        }

        public override bool Save()
        {
            // Without an entity list the child control was never initialized, so Save skips it and
            // reports success.
            if (Entitylst != null)
            {
                return clMainEnity.Save();
            }
            else
            {
                return true;
            }
        }
    }
}
