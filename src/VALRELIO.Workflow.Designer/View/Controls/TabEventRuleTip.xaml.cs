/*
 * Edits the tips rules attached to one event type inside a process's listener list. On Loaded it
 * looks in SrcListenerLst for a listener whose Action equals EventType and whose first handler is
 * a TipsHandler with a TipsRule first. If one is found, that handler's rule list is edited in
 * place. Otherwise a detached listener with one default rule is built, and only its rule list is
 * edited. The list goes to the embedded tabRuleTip control. On Save, new rules with executor
 * ranges are wrapped in a fresh listener and appended to SrcListenerLst.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Handlers;
using System.Windows.Controls.DataVisualization.Charting;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 事件规则提示
    /// </summary>
    public partial class TabEventRuleTip : MyTabBasePage
    {
        #region 属性
        /// <summary>
        /// True means the edited rules are not yet in SrcListenerLst and Save has to add them.
        /// </summary>
        private bool isCreateEvent;//是否是新建的规则
        //事件类型
        public string EventType
        {
            get
            {
                return _eventType;
            }
            set
            {
                _eventType = value;
            }
        }
        public ProcessList<Listener> SrcListenerLst { get; set; }//事件集合
        private ProcessList<Rule> tipsRuleLst;//提示规则集合
        private string _eventType = "";
        #endregion

        public TabEventRuleTip()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TabEventRuleTip_Loaded);
        }

        #region 事件处理
        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TabEventRuleTip_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();//初始化数据
        }
        #endregion
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Without a listener list nothing is loaded, tipsRuleLst stays null, and Save only
            // runs the child control's save.
            if (SrcListenerLst == null)
            {
                return;
            }
            // Reset before the search because GetTipsRule sets the flag when it builds default
            // rules.
            isCreateEvent = false;
            tipsRuleLst = GetTipsRule();
            if (tipsRuleLst == null)//新建时
            {
                isCreateEvent = true;//是否是新建的规则
                tipsRuleLst = new ProcessList<Rule>(false);
            }
            else//修改时
            {
            }
            // The child control edits this list directly, so for an existing listener the changes
            // already live in SrcListenerLst.
            tabRuleTip.ReceiveRuleLst = tipsRuleLst;
            tabRuleTip.InitData();//初始化提示规则数据
        }
        /// <summary>
        /// 得到提示规则集合
        /// </summary>
        private ProcessList<Rule> GetTipsRule()
        {
            bool isHas = false;
            ProcessList<Rule> ruleLst = null;
            foreach (var item in SrcListenerLst)
            {
                // The break sits at the top of the loop, so the search ends on the iteration after
                // the first match.
                if (isHas)
                {
                    break;
                }
                if (item.Action == EventType)
                {

                    // Only the first handler and its first rule are checked. A matching listener
                    // whose first handler is not a TipsHandler is passed over.
                    TipsHandler tipsHandler = item.Handlers.FirstOrDefault() as TipsHandler;
                    if (tipsHandler != null)
                    {
                        TipsRule tipsRule = tipsHandler.Rules.FirstOrDefault() as TipsRule;
                        if (tipsRule != null)
                        {
                            isHas = true;
                            ruleLst = tipsHandler.Rules;
                        }
                    }
                }
            }
            // With no match, the default listener is built but never added to SrcListenerLst. Save
            // later builds a fresh listener from the edited rules instead.
            if (ruleLst == null)
            {
                Listener listen = new Listener();//创建事件监听
                listen.Action = EventType;
                listen.When = "after";
                TipsHandler tipshan = new TipsHandler();
                TipsRule tipsRule1 = new TipsRule();
                tipsRule1.Name = "提醒规则1";
                tipsRule1.ID = "tipsRule1";
                tipshan.Rules.Add(tipsRule1);//创建提示规则
                listen.AddHandler(tipshan);//为事件监听添加处理器
                isCreateEvent = true;//新建的规则在保存时再加入流程事件集合
                ruleLst = tipshan.Rules;
            }
            return ruleLst;
        }
        public override bool Save()
        {
            // The child save runs before the filter below reads the rules' executor ranges.
            tabRuleTip.Save();//保存提示规则中的数据
            // Existing rules skip this block because they are already part of SrcListenerLst.
            if (isCreateEvent && SrcListenerLst != null && tipsRuleLst != null && tipsRuleLst.Count > 0)
            {
                Listener listen = new Listener();//事件监听
                listen.Action = EventType;
                listen.When = "after";
                TipsHandler tipshan = new TipsHandler();//提醒处理器
                foreach (var item in tipsRuleLst)
                {
                    TipsRule tipsrule = item as TipsRule;
                    // Example: of two rules, one has no executor ranges, so only the other is
                    // kept. If none have ranges, no listener is added.
                    if (tipsrule != null && tipsrule.ExecutorRanges.Count > 0)
                    {
                        tipshan.Rules.Add(item);//添加提醒规则
                    }
                }
                if (tipshan.Rules.Count > 0)
                {
                    listen.AddHandler(tipshan);
                }
                if (listen.Handlers.Count > 0)
                {
                    SrcListenerLst.Add(listen);//把事件监听添加到流程事件集合
                }
            }
            return true;
        }
    }
}
