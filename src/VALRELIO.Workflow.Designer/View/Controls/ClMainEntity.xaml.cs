/*
 * Picks the main entity for a process and keeps it in a working entity that Save adds to the list
 * when needed. Setting Entitylst loads the list's first entity. If the list is empty, it instead
 * copies alias and ref from ParentEntitylst[0] and shows the alias. Clicking the button opens
 * DlgEntityRadio, whose callback overwrites the working entity's alias and ref. Save adds the
 * working entity only when the list is empty and the chosen ref differs from the parent's first
 * ref.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process;
using System.Linq;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public partial class ClMainEntity : UserControl
    {
        #region 私有变量
        /// <summary>
        /// 临时实体
        /// </summary>
        private Entity TempEntity;
        private ProcessList<Entity> _entitylst;

        #endregion

        #region 属性

        public ProcessList<Entity> ParentEntitylst { get; set; }

        /// <summary>
        /// A non-null assignment runs InitData at once, so ParentEntitylst must already be set in
        /// case the list is empty.
        /// </summary>
        public ProcessList<Entity> Entitylst
        {
            get
            {
                return _entitylst;
            }
            set
            {
                _entitylst = value;
                if (_entitylst != null)
                {
                    InitData();
                }
            }
        }

        #endregion

        #region 构造函数
        public ClMainEntity()
        {
            InitializeComponent();
            
        }
        #endregion

        #region 初始化

        private void InitData()
        {
            TempEntity = new Entity();
            var item = Entitylst.FirstOrDefault();
            if (item != null)
            {
                // TempEntity becomes the list's own object, so dialog choices edit it in place,
                // and Save adds nothing because the list is not empty.
                TempEntity = item;
            }
            else
            {
                // On an empty list the working entity is seeded from the parent's first entity;
                // this throws if ParentEntitylst is null or empty.
                TempEntity.Alias = ParentEntitylst[0].Alias;
                TempEntity.Ref = ParentEntitylst[0].Ref;            
            }
            if (string.IsNullOrEmpty(TempEntity.Alias))
            {
                // A missing alias falls back to the ref for display.
                TempEntity.Alias = TempEntity.Ref;
            }
            this.txtMainEnity.Text = string.IsNullOrEmpty(TempEntity.Alias) ? "" : TempEntity.Alias;
        }

        #endregion

        #region 保存
        public bool Save()
        {
            // Example: the list is empty and the parent ref is "A". Picking "B" adds the working
            // entity, while keeping "A" or having no ref adds nothing.
            if (Entitylst.Count == 0 && !string.IsNullOrEmpty(TempEntity.Ref) && ParentEntitylst[0].Ref != TempEntity.Ref)
            {
                Entitylst.Add(TempEntity);
            }
            return true;

        }
        #endregion

        private void btnMainEnity_Click(object sender, RoutedEventArgs e)
        {
            DlgEntityRadio di = new DlgEntityRadio();
            // The selected entity comes back through the DoThing callback, not through a dialog
            // result.
            di.DoThing += new DlgEntityRadio.DoThingCallBack(DlgEntitySet_DoThing);
            di.Show();
        }
        void DlgEntitySet_DoThing(Entity entity)
        {
            // A null entity leaves both the working entity and the text box unchanged.
            if (entity != null)
            {
                TempEntity.Alias = entity.Alias;
                TempEntity.Ref = entity.Ref;
                this.txtMainEnity.Text = entity.Alias;
            }
        }
    }
}
