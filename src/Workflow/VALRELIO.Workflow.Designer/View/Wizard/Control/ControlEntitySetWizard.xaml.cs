/*
 * Lets the user tick which entities a process uses. All known entities appear in a grid, either
 * from EntityCache or from a web request whose callback fills the grid. Those whose Name matches a
 * Ref in ReceiveEntitylst start ticked. A search box filters the grid. Each tick or untick,
 * including select-all, is mirrored into the shared EntityAndPropertytransfers.CurrentNodeEntity
 * list rather than into ReceiveEntitylst.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Biz.Processes.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process;

namespace VALRELIO.Workflow.Designer
{
    public partial class ControlEntitySetWizard : UserControl
    {
        public List<TempSimpleEntity> TempSimpleEntityLst
        {
            get;
            set;
        }

        AppStaticWebRequest webRequest;

        private ProcessList<Entity> _receiveEntitylst;
        public ProcessList<Entity> ReceiveEntitylst
        {
            get
            {
                return _receiveEntitylst;
            }
            set
            {
                // Only a non-null list triggers loading.
                this._receiveEntitylst = value;
                if (_receiveEntitylst != null)
                {
                    InitData();
                }
            }
        }

        public ControlEntitySetWizard()
        {
            InitializeComponent();

        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // With no cached list, the entities are fetched by GetAllEntitysListNoPage, and its
            // callback builds the grid.
            if (EntityCache.CacheSimpleEntityLst == null)
            {
                AppStaticWebRequest webRequest = new AppStaticWebRequest();
                webRequest.GetAllEntitysListNoPage((list) => AllEntitysList(list));
            }
            else
            {
                AllEntitysList(EntityCache.CacheSimpleEntityLst);
            }

        }


        private void AllEntitysList(List<SimpleEntity> list)
        {
            TempSimpleEntityLst = new List<TempSimpleEntity>();
            foreach (var item in list)
            {
                TempSimpleEntity temp = new TempSimpleEntity();
                // Ticks are only decided when ReceiveEntitylst has items; an entity counts as
                // selected when some entry's Ref equals its Name.
                if (ReceiveEntitylst != null && ReceiveEntitylst.Count > 0)
                {
                    Entity model = ReceiveEntitylst.FirstOrDefault(p => p.Ref == item.Name);
                    if (model != null)
                        temp.IsChecked = true;
                    else
                        temp.IsChecked = false;
                }
                if (string.IsNullOrEmpty(item.Alias))
                {
                    // This writes the name into the source item itself, so an entry taken from the
                    // cache keeps the filled-in alias.
                    item.Alias = item.Name;
                }
                temp.EntityModel = item;
                TempSimpleEntityLst.Add(temp);
            }
            // Clearing the source first makes the grid rebind to the newly built list.
            this.entityGrid.ItemsSource = null;
            this.entityGrid.ItemsSource = TempSimpleEntityLst;
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            var strName = txtName.Text;
            if (!string.IsNullOrEmpty(strName) && TempSimpleEntityLst != null)
            {
                // Case-insensitive substring match on alias or name, e.g. "ord" matches alias
                // "Order".
                var lst = TempSimpleEntityLst.Where(p => p.EntityModel.Alias.ToLower().Contains(strName.ToLower()) || p.EntityModel.Name.ToLower().Contains(strName.ToLower())).ToList();
                this.entityGrid.ItemsSource = null;
                this.entityGrid.ItemsSource = lst;
            }
            else
            {
                // An empty search restores the full list, or loads it if it was never built.
                if (TempSimpleEntityLst != null)
                {
                    this.entityGrid.ItemsSource = null;
                    this.entityGrid.ItemsSource = TempSimpleEntityLst;
                }
                else
                {
                    if (EntityCache.CacheSimpleEntityLst == null)
                    {
                        AppStaticWebRequest webRequest = new AppStaticWebRequest();
                        webRequest.GetAllEntitysListNoPage((list) => AllEntitysList(list));
                    }
                    else
                    {
                        AllEntitysList(EntityCache.CacheSimpleEntityLst);
                    }
                }
            }
        }



        private void CBAll_Click(object sender, RoutedEventArgs e)
        {
            if (this.TempSimpleEntityLst == null)
            {
                return;
            }
            // Clears the node list first, then re-adds every row, not just the filtered ones, when
            // checked; unchecking leaves the node list empty.
            EntityAndPropertytransfers.CurrentNodeEntity.Clear();
            if (this.CBAll.IsChecked.Value)
            {
                foreach (var item in this.TempSimpleEntityLst)
                {
                    item.IsChecked = true;
                    EntityAndPropertytransfers.AddCurrentNodeEntity(new Entity() { Ref = item.EntityModel.Name, Alias = item.EntityModel.Alias });
                }
            }
            else
            {
                foreach (var item in this.TempSimpleEntityLst)
                {

                    item.IsChecked = false;
                }

            }
        }

        #region 向全局实体和步骤实体添加实体
        /// <summary>
        /// 向全局实体和步骤实体添加实体
        /// </summary>
        private void AddGlobalAndDownStepEntity(SimpleEntity model)
        {
            if (model == null || string.IsNullOrEmpty(model.Name)) return;
            // Adds only when no entry with this Ref exists yet, so repeated ticks do not duplicate
            // it.
            var entity = EntityAndPropertytransfers.CurrentNodeEntity.FirstOrDefault(p => p.Ref == model.Name);

            if (entity == null)
            {
                EntityAndPropertytransfers.AddCurrentNodeEntity(new Entity { Ref = model.Name, Alias = model.Alias });
            }
        }

        /// <summary>
        /// 向全局实体和步骤实体删除实体
        /// </summary>
        private void RemoveGlobalDownStepEntity(string entityName)
        {
            if (string.IsNullOrEmpty(entityName)) return;

            // Deletes by name only when the entity is present in the current node list.
            var entity = EntityAndPropertytransfers.CurrentNodeEntity.FirstOrDefault(p => p.Ref == entityName);
            if (entity != null)
            {
                EntityAndPropertytransfers.DelProcessAndNodeEntityByName(entityName);
            }
        }
        #endregion

        private void ckEntity_Click(object sender, RoutedEventArgs e)
        {
            var model = sender as CheckBox;
            // Each row checkbox carries its SimpleEntity in Tag.
            var simModel = model.Tag as SimpleEntity;
            if (model.IsChecked.Value)
            {
                AddGlobalAndDownStepEntity(simModel);
            }
            else
            {
                RemoveGlobalDownStepEntity(simModel.Name);
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter anywhere in the control runs the search, and the click handler ignores its
            // null arguments.
            if (e.Key == Key.Enter)
            {
                btnFind_Click(null, null);
            }
        }

    }
}
