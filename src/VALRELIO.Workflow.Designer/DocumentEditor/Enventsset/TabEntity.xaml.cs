/*
 * A tab page that shows the event settings for the first entity in ReceiveEntitylst by handing it
 * to the embedded ClEntityEvents control when the tab loads. ReceiveEntitylst and IsProcessEntity
 * need to be set before the Loaded event fires. IsProcessEntity is passed to the control ahead of
 * SrcEntity, because that assignment builds the control's operation choices.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using VALRELIO.Workflow.Designer.Command;
using VALRELIO.Workflow.Designer.Configuration;
using VALRELIO.Workflow.Designer.Operation.Process;
using VALRELIO.Workflow.Designer.UIElements;
using VALRELIO.Workflow.Process;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Browser;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 流程模板属性
    /// </summary>
    public partial class TabEntity : MyTabBasePage
    {
        AppStaticWebRequest webRequest;
        ObservableCollection<EntityExpand> tempEntitylst;
        ObservableCollection<EntityExpand> transferEntitylst;
        private ProcessList<Entity> _receiveEntitylst;
      

        /// <summary>
        /// 节点实体
        /// </summary>
        public ProcessList<Entity> ReceiveEntitylst
        {
            get { return _receiveEntitylst; }
            set { _receiveEntitylst = value; }
        }
        /// <summary>
        /// 判断是否为流程属性,如果为流程属性将不可以修改，不可以新增事件
        /// </summary>
        public bool IsProcessEntity { get; set; }
        /// <summary>
        /// 验证消息
        /// </summary>
        public ProcessValidationResults ErrorsResults { get; set; }
        public  TabEntity()
        {
            InitializeComponent();
            transferEntitylst = new ObservableCollection<EntityExpand>();
            this.Loaded +=new RoutedEventHandler(ControlGridEntity_Loaded);
        }

        public void ControlGridEntity_Loaded(object sender, RoutedEventArgs e)
        {
            //输入输出参数
            InitData();
        }

        /// <summary>
        /// 初始化业务组件事件
        /// </summary>
        public void InitData(  )
        {
            // The result is discarded here; ClEntityEvents fetches the events again in LoadData.
            AppStatic.TryGetBizComponentEvents();
            // A non-null list always passes this check. An empty one yields null from
            // FirstOrDefault, which clears the control just as the else branch does.
            if (ReceiveEntitylst != null && ReceiveEntitylst.Count >= 0)
            {
                ControlEntityEvents.IsProcessEntity = IsProcessEntity;
                ControlEntityEvents.SrcEntity = ReceiveEntitylst.FirstOrDefault();
            }
            else
            {
                ControlEntityEvents.SrcEntity = null;
            }
        }

        /// <summary>
        /// 清空事件项，如果这个节点都没无事件则清楚节点实体
        /// </summary>
        /// <param name="node">节点</param>
        private void RemoveEventItem(Node node, Entity query)
        {
            //清空实体
            if (query.Listeners.Count <= 0)
            {
                // The node's entities are cleared based on the listener count before blank
                // listeners are removed below. An entity whose listeners all lack an Action
                // therefore keeps its node entities but ends with no listeners.
                if (node != null)
                {
                    if (node.Entities != null)
                    {
                        node.Entities.RemoveRange(0, node.Entities.Count);
                    }
                }
            }
            //删除事件
            List<EntityListener> eventLst = new List<EntityListener>();
            // Blank listeners are collected first and removed afterwards, so the collection is not
            // modified while it is being enumerated.
            foreach (EntityListener entityListener in query.Listeners)
            {
                if (string.IsNullOrEmpty(entityListener.Action))
                {
                    eventLst.Add(entityListener);
                }
            }

            foreach (EntityListener model in eventLst)
            {
                query.Listeners.Remove(model);
            }
        }

    }
}
