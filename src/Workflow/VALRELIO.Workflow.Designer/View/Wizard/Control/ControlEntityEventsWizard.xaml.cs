/*
 * Edits how a process is started from a business-component event, and the limits of its first
 * start rule. Assigning SrcProcess loads both parts. The events combo is filled with the
 * component's events behind a blank first entry. The existing start/subscriber trigger is found
 * and selected. The first start rule is found, or created and added to the process. Save writes
 * the selection back by adding, clearing or updating that trigger, then copies topics and day/hour
 * limits into the rule. The trigger and startRule fields captured during loading are what Save and
 * the topic handlers work on, so loading must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Rules;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 流程实体事件参数设置向导
    /// </summary>
    public partial class ControlEntityEventsWizard : UserControl
    {

        /// <summary>
        /// The rule being edited. It is set during loading, and the topic handlers and
        /// SaveStartRule all dereference it.
        /// </summary>
        StartRule startRule;
        private Process.Process _srcProcess;
        public Process.Process SrcProcess
        {
            get { return _srcProcess; }
            // Only a non-null process triggers loading; assigning again reloads everything.
            set
            {
                this._srcProcess = value;
                if (_srcProcess != null)
                {
                    LoadedData();
                }
            }
        }
        /// <summary>
        /// Found in InitComEvents. When it stays null, SaveTrigger adds a new trigger instead of
        /// updating one.
        /// </summary>
        Trigger trigger;
        private List<SimpleEntity> TempSimpleEntityLst
        {
            get;
            set;
        }
        /// <summary>
        /// Passed as the second argument of Sylib.CheckTextBoxInputInt by the matching TextChanged
        /// handler.
        /// </summary>
        string strLimitDay = "";
        string strLimitHour = "";

        public ControlEntityEventsWizard()
        {
            InitializeComponent();
        }

        #region 加载

        private void LoadedData()
        {
            // LoadTrigger can return early when there is no module code, no component or no
            // component name, leaving the combo empty and trigger null; the start rule still
            // loads.
            LoadTrigger();
            LoadedStartRule();
        }

        /// <summary>
        /// 加载执行的参数
        /// </summary>
        private void LoadTrigger()
        {
            // Without module code the combo stays unfilled and trigger stays null, so a later Save
            // adds a new trigger.
            if (string.IsNullOrEmpty(AppStatic.ModuleFullCode))
            {
                return;
            }

            if (AppStatic.BizComponent != null)
            {
                string strEntityName = AppStatic.BizComponent.Name;
                if (string.IsNullOrEmpty(strEntityName))
                    return;


                // Count() counts characters. Names of 15 characters or more are cut to 13 plus
                // "...", so a 20-character name displays as 16 characters.
                if (strEntityName.Count() >= 15) //在界面上显示的最长限定15
                {
                    labEntityName.Content = strEntityName.Substring(0, 13) + "...";
                }
                else
                {
                    labEntityName.Content = strEntityName;
                }

                LoadSubScriberEvents();
            }
        }
        /// <summary>
        /// 加载订阅事件
        /// </summary>
        private void LoadSubScriberEvents()
        {
            var list = AppStatic.TryGetBizComponentEvents();
            AllEventsList(list);
        }

        /// <summary>
        /// 获取全部事件
        /// </summary>
        /// <param name="list"></param>
        private void AllEventsList(List<SimpleEntity> list)
        {
            // A null or empty event list leaves the combo without items, and the trigger lookup in
            // InitComEvents is skipped too.
            if (list == null || list.Count <= 0)
                return;

            var entityEventSource = new List<SimpleEntity>();
            foreach (var item in list)
            {
                SimpleEntity model = new SimpleEntity();
                model.Name = item.Name;
                model.Arguments = item.Arguments;
                if (string.IsNullOrEmpty(item.Alias))
                {
                    // The display text takes the form "label(Name)", where the name stands in for
                    // a missing alias, e.g. name Save gives "Save(Save)".
                    model.Alias = item.Name + "(" + item.Name + ")";
                }
                else
                {
                    model.Alias = item.Alias + "(" + item.Name + ")";
                }
                entityEventSource.Add(model);
            }

            // The blank entry has no Name and an alias of only spaces; it means "no event".
            // SaveTrigger detects it by the trimmed alias when adding and by the empty Name when
            // updating.
            var empty = new SimpleEntity { Alias = "   " };
            entityEventSource.Insert(0, empty);
            InitComEvents(entityEventSource);
        }

        private void InitComEvents(List<SimpleEntity> EntityEventsLst)
        {
            this.comEvents.ItemsSource = EntityEventsLst;
            this.comEvents.DisplayMemberPath = "Alias";
            // Only the first trigger with action "start" and mode "subscriber" is edited, and
            // AddTrigger creates triggers with exactly these values.
            trigger = SrcProcess.Triggers.Where(t => t.Action == "start" && t.Mode == "subscriber").FirstOrDefault();

            if (trigger == null)
            {
                // For a new trigger, index 1, the first real event, is preselected when at least
                // one event exists.
                if (EntityEventsLst.Count >= 2) // 事件订阅触发参数
                    this.comEvents.SelectedIndex = 1; //默认选中变更事件参数;

            }
            else
            {
                var subscriber = trigger.Objects.FirstOrDefault() as Subscriber;
                // Matches the subscriber's Action against event names; if nothing matches, or the
                // first object is not a Subscriber, the blank entry at index 0 is selected.
                if (subscriber != null)
                    this.comEvents.SelectedItem = EntityEventsLst.FirstOrDefault(p => p.Name == subscriber.Action);

                if (this.comEvents.SelectedItem == null && EntityEventsLst.Count >= 1) // 事件订阅触发参数
                    this.comEvents.SelectedIndex = 0; //默认选中变更事件参数;

            }
        }

        private void LoadedStartRule()
        {
            // Only the first start rule is edited. When there is none, a new rule is added to the
            // process during loading, even if Save is never called. A first rule that is not a
            // StartRule leaves startRule null and the fields unchanged.
            var rule = SrcProcess.StartRules.FirstOrDefault();
            if (rule == null)
            {
                StartRule starRule = new StartRule();
                starRule.Name = "执行规则1";
                starRule.ID = "startRule1";
                SrcProcess.StartRules.Add(starRule);
                startRule = starRule;
            }
            else
            {
                startRule = rule as StartRule;
            }
            if (startRule != null)
            {
                // Topics are read with the same key argument that txtTopics_TextChanged and
                // SaveStartRule write with.
                this.txtTopics.Text = (string.IsNullOrEmpty(startRule.Topics.GetValue("")) ? "" : startRule.Topics.GetValue(""));
                // With no Calendar the limit boxes stay empty.
                this.LimitDay.Text = (startRule.Calendar == null ? "" : startRule.Calendar.LimitDay.ToString());
                this.LimitHour.Text = (startRule.Calendar == null ? "" : startRule.Calendar.LimitHour.ToString());
            }
        }

        #endregion

        #region 显示

        #region 限定天数
        private void LimitDay_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strLimitDay);
        }
        #endregion

        #region 限定小时
        private void LimitHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            Sylib.CheckTextBoxInputInt(sender, strLimitHour);
        }
        #endregion

        #region 限定主题
        private void btnTopics_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the topic value list and the text box; edits flow back into the rule
            // through txtTopics_TextChanged.
            new DlgLanguageSetDialog()
            {
                SrcExpressionLst = startRule.Topics.Values,
                TextBoxObject = txtTopics,
                IsVisbleExpress = true
            }.Show();
        }
        private void txtTopics_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Guarded because TextChanged can fire before loading has set startRule.
            if (startRule != null && startRule.Topics != null)
            {
                startRule.Topics.SetValue(this.txtTopics.Text, "");
            }
        }

        #endregion


        #endregion

        #region 保存

        /// <summary>
        /// Writes the trigger first, then the rule; both rely on the fields set during loading.
        /// </summary>
        public void Save()
        {
            SaveTrigger();
            SaveStartRule();
        }
        private void SaveTrigger()
        {
            var model = comEvents.SelectedItem as SimpleEntity;
            if (trigger == null) //添加
            {
                // When no trigger existed, one is always added; the blank entry, whose alias trims
                // to empty, yields a trigger with no subscriber.
                if (model != null && !string.IsNullOrEmpty(model.Alias.Trim()))
                {
                    AddTrigger(model);
                }
                else
                {
                    AddTrigger(null);
                }
            }
            else //删除或更新
            {
                // The blank entry has no Name, so choosing it removes the subscriber but keeps the
                // trigger itself.
                if (model == null || string.IsNullOrEmpty(model.Name))
                {
                    DelTriggerSubscriber();
                }
                else
                {

                    UpdateTriggerSubscriber(model);
                }

            }
        }

        /// <summary>
        /// 添加触发器参数
        /// </summary>
        private void AddTrigger(SimpleEntity simpEntiy)
        {
            // Uses the same action and mode that InitComEvents searches for, so the next load
            // finds this trigger.
            var subscriber = new Trigger();
            subscriber.Action = "start";
            subscriber.Mode = "subscriber";

            if (simpEntiy != null)
                subscriber.Objects.Add(CreateNewSubscriber(simpEntiy));

            SrcProcess.Triggers.Add(subscriber);
        }

        /// <summary>
        /// 清除触发器参数
        /// </summary>
        private void DelTriggerSubscriber()
        {
            // Removes only the first object, which is the one that InitComEvents and
            // UpdateTriggerSubscriber read.
            var _delsubscriber = trigger.Objects.FirstOrDefault();
            if (_delsubscriber != null)
            {
                trigger.Objects.Remove(_delsubscriber);
            }
        }

        /// <summary>
        /// 更新触发器参数
        /// </summary>
        private void UpdateTriggerSubscriber(SimpleEntity simpEntiy)
        {
            // If the first object is not a Subscriber, a new one is appended. Otherwise its action
            // is switched to the chosen event, and its operation data is regenerated when an
            // operation exists.
            var subscriber = trigger.Objects.FirstOrDefault() as Subscriber;
            if (subscriber == null)
            {
                var subEntity = CreateNewSubscriber(simpEntiy);
                trigger.Objects.Add(subEntity);
            }
            else
            {
                subscriber.Action = simpEntiy.Name;
                if (subscriber.Operation != null)
                {
                    subscriber.Operation.Data = EntityInit.GetEntityEnventOperationParm(AppStatic.ModuleFullCode, simpEntiy);
                }
            }
        }
        #endregion

        #region

        private static Subscriber CreateNewSubscriber(SimpleEntity simpEntiy)
        {
            // The subscriber points at the current module code, names the event as its action, and
            // carries a StartOperation whose data is built from the module code and the event.
            Subscriber subscriber = new Subscriber();
            subscriber.Ref = AppStatic.ModuleFullCode;
            subscriber.Action = simpEntiy.Name;
            Process.Operations.StartOperation startOperation = new Process.Operations.StartOperation();
            startOperation.Data = EntityInit.GetEntityEnventOperationParm(AppStatic.ModuleFullCode, simpEntiy);
            subscriber.Operation = startOperation;
            return subscriber;
        }



        /// <summary>
        /// Topics are copied again from the text box. An empty limit box stores 0, and int.Parse
        /// throws on text that is not an integer or is out of range, e.g. "99999999999".
        /// </summary>
        private void SaveStartRule()
        {
            startRule.Topics.SetValue(this.txtTopics.Text, "");
            if (!string.IsNullOrEmpty(this.LimitDay.Text))
            {
                startRule.Calendar.LimitDay = int.Parse(this.LimitDay.Text);
            }
            else
            {
                startRule.Calendar.LimitDay = 0;
            }
            if (!string.IsNullOrEmpty(this.LimitHour.Text))
            {
                startRule.Calendar.LimitHour = int.Parse(this.LimitHour.Text);
            }
            else
            {
                startRule.Calendar.LimitHour = 0;
            }
        }

        #endregion




    }
}
