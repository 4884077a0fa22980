/*
 * Edits the triggers that belong to one action, named by ActionType, inside a shared trigger list.
 * Assigning Triggers resets the timer and subscriber check boxes. It then copies the triggers
 * whose Action equals ActionType into TempTriggers and ticks a check box for each "timer" or
 * "subscriber" mode it finds. The timer part shows only when IsDisplayTimer is set. Subscriber
 * handling runs only when AppStatic.BizComponent has a non-empty name. Save adds triggers to or
 * removes them from the shared list according to the check boxes, and copies the edited
 * subscribers into the trigger's Objects. ActionType and IsDisplayTimer must be set before
 * Triggers, because the Triggers setter reads them immediately.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Browser;
using VALRELIO.Workflow.Designer.ControlModel;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Validators;
using System.Windows;
using VALRELIO.Workflow.Designer.Resource;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 触发设置
    /// </summary>
    public partial class ClTrigger : UserControl
    {
        private ProcessList<VALRELIO.Workflow.Process.Trigger> _triggers;

        /// <summary>
        /// 操作类型
        /// </summary>
        public string ActionType { get; set; }

        /// <summary>
        /// 是否显示定时器设置
        /// </summary>
        public bool IsDisplayTimer { get; set; }

        /// <summary>
        /// This list is handed to tabSubscriber as its source. SaveSubscriber copies its contents
        /// into the subscriber trigger after tabSubscriber.Save().
        /// </summary>
        private ProcessList<Subscriber> TempSubscriberLst = new ProcessList<Subscriber>(false);
        private List<SimpleEntity> EventsLst = new List<SimpleEntity>();

        /// <summary>
        /// 临时事件集
        /// </summary>
        private ProcessList<Trigger> TempTriggers = new ProcessList<Trigger>(false);

        /// <summary>
        /// 传入数据源（触发集）
        /// </summary>
        public ProcessList<Process.Trigger> Triggers
        {
            get
            {
                return _triggers;
            }
            set
            {
                _triggers = value;
                // The display is reset even when null is assigned, which leaves both check boxes
                // unticked and the subscriber tab disabled.
                SetFormDisplay();
                if (_triggers != null)
                {
                    InitData();
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClTrigger()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置界面显示
        /// </summary>
        private void SetFormDisplay()
        {
            ckBtnTimeOperate.IsChecked = false;
            ckBtnBillOperate.IsChecked = false;
            SetTimerDisplay();
            SetBillDisplay();
        }

        /// <summary>
        /// 设置定时器界面显示
        /// </summary>
        private void SetTimerDisplay()
        {
            if (IsDisplayTimer)
            {
                gdTimer.Visibility = Visibility.Visible;
            }
            else
            {
                gdTimer.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置单据界面显示
        /// </summary>
        private void SetBillDisplay()
        {
            // The subscriber tab stays disabled until a subscriber trigger is loaded or the bill
            // check box is ticked.
            tabSubscriber.IsEnabled = false;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // With no ActionType, no trigger is selected, so nothing is loaded.
            if (string.IsNullOrEmpty(ActionType))
            {
                return;
            }
            SpellSource();
            foreach (Trigger trigger in TempTriggers)
            {
                if (trigger.Mode == "timer")
                {
                    InitTimer(trigger);
                }
                // A subscriber trigger is loaded only when a business component with a name is
                // present. SaveSubscriber applies the same check, so both sides skip subscribers
                // under the same condition.
                if (trigger.Mode == "subscriber" && !string.IsNullOrEmpty(AppStatic.BizComponent == null ? null : AppStatic.BizComponent.Name))
                {
                    InitSubscriber(trigger);
                }
            }
        }

        /// <summary>
        /// 组合源
        /// </summary>
        private void SpellSource()
        {
            // The list is cleared first, so assigning Triggers repeatedly does not pile up entries
            // from earlier loads.
            TempTriggers.Clear();
            foreach (Trigger t in Triggers)
            {
                if (t.Action == ActionType)
                {
                    TempTriggers.Add(t);
                }
            }
        }

        /// <summary>
        /// 初始化定时器
        /// </summary>
        /// <param name="trigger"></param>
        private void InitTimer(Trigger trigger)
        {
            // A timer trigger ticks the box only when the timer section is shown. With
            // IsDisplayTimer false, the trigger is ignored here, and SaveTimer will remove it.
            if (IsDisplayTimer)
            {
                ckBtnTimeOperate.IsChecked = true;
            }
        }

        /// <summary>
        /// 初始化订阅表
        /// </summary>
        /// <param name="trigger"></param>
        private void InitSubscriber(Trigger trigger)
        {
            ckBtnBillOperate.IsChecked = true;
            // The list is cleared for each subscriber trigger. If two triggers for the same action
            // have mode "subscriber", only the objects of the last one remain.
            TempSubscriberLst.Clear();
            foreach (var item in trigger.Objects)
            {
                // Objects may hold other types. The as cast keeps only Subscriber items.
                var subscriber = item as Subscriber;
                if (subscriber != null)
                    TempSubscriberLst.Add(subscriber);
            }
            if (TempSubscriberLst == null)
            {
                TempSubscriberLst = new ProcessList<Subscriber>(false);
            }
            tabSubscriber.IsEnabled = true;
            tabSubscriber.OperationType = ActionType;
            tabSubscriber.SrcSubscribers = TempSubscriberLst;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            SaveTimer();
            SaveSubscriber();
            return true;
        }

        /// <summary>
        /// 保存定时器
        /// </summary>
        private void SaveTimer()
        {
            Trigger trigger = null;
            foreach (Trigger t in TempTriggers)
            {
                if (t.Mode == "timer")
                {
                    trigger = t;
                    break;
                }
            }
            // Only a bare timer trigger carrying Action and Mode is created here. An existing
            // timer trigger is kept unchanged. When the box is unticked, the timer trigger is
            // removed from the shared list.
            if (IsSaveTimer())
            {
                if (trigger == null)
                {
                    Trigger newtrigger = new Trigger();
                    newtrigger.Action = ActionType;
                    newtrigger.Mode = "timer";
                    Triggers.Add(newtrigger);
                }
            }
            else
            {
                if (trigger != null)
                {
                    Triggers.Remove(trigger);
                }
            }
        }

        /// <summary>
        /// 是否保存定时器设置
        /// </summary>
        /// <returns></returns>
        private bool IsSaveTimer()
        {
            // All three must hold: the box is ticked, a list is present, and the timer section is
            // visible.
            return ckBtnTimeOperate.IsChecked == true && Triggers != null && IsDisplayTimer;
        }

        /// <summary>
        /// 保存订阅表
        /// </summary>
        private void SaveSubscriber()
        {
            if (Triggers == null || TempTriggers == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(AppStatic.BizComponent == null ? null : AppStatic.BizComponent.Name))
            {
                return;
            }
            Trigger trigger = null;
            foreach (Trigger t in TempTriggers)
            {
                // A trigger with an empty Mode also matches. This lets an "abort" or "play"
                // trigger, whose Mode was nulled by an earlier save, be reused as the subscriber
                // trigger.
                if (t.Mode == "subscriber" || string.IsNullOrEmpty(t.Mode))
                {
                    trigger = t;
                    break;
                }
            }

            if (ckBtnBillOperate.IsChecked.Value)
            {
                if (trigger == null)
                {
                    trigger = new Trigger();
                    trigger.Action = ActionType;
                    trigger.Mode = "subscriber";
                    Triggers.Add(trigger);
                }
                trigger.Mode = "subscriber";
                // The tab saves its edits first. The trigger's Objects are then replaced with the
                // current contents of TempSubscriberLst.
                tabSubscriber.Save();
                trigger.Objects.Clear();
                if (TempSubscriberLst != null && TempSubscriberLst.Count > 0)
                {
                    foreach (Subscriber subscriber in TempSubscriberLst)
                    {
                        trigger.Objects.Add(subscriber);
                    }
                }
            }
            else
            {

                if (trigger != null)
                {
                    // Triggers for "abort" and "play" are kept, with no mode and no objects. A
                    // subscriber trigger for any other action is removed from the shared list.
                    if (trigger.Action == "abort" || trigger.Action == "play")
                    {
                        trigger.Mode = null;
                        trigger.Objects.Clear();
                    }
                    else
                    {
                        Triggers.Remove(trigger);
                    }
                }
            }
        }

        /// <summary>
        /// 启用单据操作Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckBtnBillOperate_Click(object sender, RoutedEventArgs e)
        {
            if (ckBtnBillOperate.IsChecked.Value)
            {
                // On the first tick with no subscribers loaded, the tab is given the emptied
                // temporary list, so later saves read what the user enters there.
                if (tabSubscriber.SrcSubscribers == null)
                {
                    TempSubscriberLst.Clear();
                    tabSubscriber.OperationType = ActionType;
                    tabSubscriber.SrcSubscribers = TempSubscriberLst;
                }
                tabSubscriber.IsEnabled = true;
            }
            else
            {
                tabSubscriber.IsEnabled = false;
            }
        }


    }
}
