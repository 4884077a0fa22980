/*
 * Edits a MultiInstance whose Value string encodes one of four choices, each shown as a radio
 * button. An empty Value means all instances complete. A value containing
 * "multiInstanceObjectByTE()" selects the handler choice. A value containing
 * "multiInstanceObjectByEntity" selects the entity choice, with its display name in Name. Any
 * other text is treated as an expression. Assigning SrcMultiInstance first resets the buttons and
 * editors through InitRadioBtn and then loads the matching choice. Save clears Name and Value and
 * rebuilds them from whichever button is checked. Each radio Click handler resets everything
 * through InitRadioBtn, then re-checks its own button and enables only its own editors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using VALRELIO.Workflow.Designer.ControlModel;
using VALRELIO.Workflow.Process.Common;
using System.Windows;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Designer.Common;
using VALRELIO.Workflow.Pro.Validators;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 多实例
    /// </summary>
    public partial class ClInstances : UserControl
    {
        #region 属性

        /// <summary>
        /// This is read only by ValidaUI. It is set from outside through ErrorsResults.
        /// </summary>
        private Process.Validators.ProcessValidationResults _errorsResults;
        private Process.Common.MultiInstance _multiInstance;

        /// <summary>
        /// 传入数据源（多实例信息）
        /// </summary>
        public Process.Common.MultiInstance SrcMultiInstance
        {
            set
            {
                _multiInstance = value;
                // The reset runs even when null is assigned, so a null source leaves every editor
                // cleared and disabled.
                InitRadioBtn();
                if (_multiInstance != null)
                {
                    InitData();
                }
            }
            get
            {
                return _multiInstance;
            }
        }

        /// <summary>
        /// 规则校验错误数据源
        /// </summary>
        public ProcessValidationResults ErrorsResults
        {
            set
            {
                _errorsResults = value;
            }
            get
            {
                return _errorsResults;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClInstances()
        {
            InitializeComponent();
        }
        #endregion

        #region 方法

        /// <summary>
        /// 验证
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
            {
                return;
            }
            // GetDicValidaUI returns an empty dictionary here, so no control is mapped for
            // validation.
            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        /// <summary>
        /// 初始化界面数据
        /// </summary>
        private void InitData()
        {
            // A null or empty Value selects "all instances complete", and nothing else needs to be
            // loaded.
            if (string.IsNullOrEmpty(SrcMultiInstance.Value))        //全部实例完成
            {
                rbtnRemoveAll.IsChecked = true;
                return;
            }

            // The matches use Contains, not equality. A stored value such as
            // "multiInstanceObjectByEntity(X)" therefore falls to the entity branch, and the name
            // and full value are kept in txtEntityDetail.
            if (SrcMultiInstance.Value.Contains("multiInstanceObjectByTE()"))   //多个处理器并行处理
            {
                rbtnHandler.IsChecked = true;
            }
            else if (SrcMultiInstance.Value.Contains("multiInstanceObjectByEntity"))
            {
                rbtnEntity.IsChecked = true;
                btnEntityDetail.IsEnabled = true;
                txtEntityDetail.Text = SrcMultiInstance.Name;
                txtEntityDetail.Tag = SrcMultiInstance.Value;
            }
            else        //使用表达式
            {
                // Any other non-empty text, such as a hand-written expression, is loaded into the
                // expression editor as it is.
                rbtnExpress.IsChecked = true;
                btnExpress.IsEnabled = true;
                txtExpress.IsEnabled = true;
                txtExpress.Text = SrcMultiInstance.Value;
            }

        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            if (SrcMultiInstance == null)
            {
                return false;
            }
            // Name and Value are cleared first. If only the remove-all button is checked, no
            // branch below runs and Value stays null, which InitData reads back as remove-all.
            SrcMultiInstance.Name = null;
            SrcMultiInstance.Value = null;

            // IsChecked is read through .Value, so each of these buttons must hold true or false
            // rather than null when Save runs.
            if (rbtnHandler.IsChecked.Value)
            {
                SrcMultiInstance.Value = "multiInstanceObjectByTE()";
            }
            else if (rbtnEntity.IsChecked.Value)
            {
                rbtnEntity.IsChecked = true;
                SrcMultiInstance.Name = txtEntityDetail.Text;
                // A null Tag is saved as "". Because InitData treats an empty Value as remove-all,
                // an entity choice with nothing selected reloads as remove-all.
                SrcMultiInstance.Value = txtEntityDetail.Tag == null ? "" : txtEntityDetail.Tag.ToString();
            }
            else if (rbtnExpress.IsChecked.Value)
            {
                // Empty expression text is saved as null, so it also reloads as remove-all.
                SrcMultiInstance.Value = (string.IsNullOrEmpty(txtExpress.Text)) ? null : txtExpress.Text;
            }

            return true;
        }
        #endregion

        #region 主窗体校验条件
        /// <summary>
        /// 字典类型 属性值类型
        /// 获得主窗体校验UI界面控件集_待校验
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetDicValidaUI()
        {
            // With no source the method returns null. Otherwise it returns an empty map.
            if (SrcMultiInstance == null)
            {
                return null;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            return dic;
        }
        #endregion

        #region "并发业务自动执行"选择“检查处理器”Click事件

        /// <summary>
        /// 检查处理器Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnHandler_Click(object sender, RoutedEventArgs e)
        {
            // Every radio handler follows the same pattern. InitRadioBtn clears all choices and
            // editors, and then this button is checked again if the click left it checked.
            if (rbtnHandler.IsChecked.Value)
            {
                InitRadioBtn();
                rbtnHandler.IsChecked = true;
            }
            else
            {
                InitRadioBtn();
            }
        }
        #endregion

        #region "并发业务自动执行"选择“场景事实”Click事件

        /// <summary>
        /// 场景事实Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnEntity_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnEntity.IsChecked.Value)
            {
                InitRadioBtn();
                rbtnEntity.IsChecked = true;
                btnEntityDetail.IsEnabled = true;
            }
            else
            {
                InitRadioBtn();
            }
        }
        #endregion

        #region "并发业务自动执行"选择“设置表达式”Click事件

        /// <summary>
        /// 设置表达式Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnExpress_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnExpress.IsChecked.Value)
            {
                InitRadioBtn();
                rbtnExpress.IsChecked = true;
                btnExpress.IsEnabled = true;
                txtExpress.IsEnabled = true;
            }
            else
            {
                InitRadioBtn();
            }
        }
        #endregion

        #region "并发业务自动执行"选择“全部实例完成”Click事件

        /// <summary>
        /// 全部实例完成Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnRemoveAll.IsChecked.Value)
            {
                InitRadioBtn();
                rbtnRemoveAll.IsChecked = true;
            }
            else
            {
                InitRadioBtn();
            }
        }
        #endregion

        #region "并发业务自动执行"单选模式方法，初始化界面UI方法

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitRadioBtn()
        {
            // rbtnRemoveAll is not touched here. The other three buttons are unchecked, and both
            // editors are disabled and emptied. This also discards any unsaved entity or
            // expression text.
            rbtnHandler.IsChecked = false;
            rbtnEntity.IsChecked = false;
            rbtnExpress.IsChecked = false;

            btnExpress.IsEnabled = false ;
            txtExpress.IsEnabled=false ;
            txtExpress.Text = "";

            btnEntityDetail.IsEnabled = false;
            txtEntityDetail.Tag = "";
            txtEntityDetail.Text = "";
        }
        #endregion

        #region "并发业务自动执行"使用按钮获得表达式Click事件

        /// <summary>
        /// 使用按钮获得表达式Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExpress_Click(object sender, RoutedEventArgs e)
        {
            DlgExpressionDialog dialog = new DlgExpressionDialog();
            // The dialog receives txtExpress itself as the object it edits.
            dialog.ExpressionEditObject = txtExpress;
            dialog.Show();
        }
        #endregion

        #region "场景事实"Click事件

        /// <summary>
        /// 场景事实Click事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEntityDetail_Click(object sender, RoutedEventArgs e)
        {
            DlgEntityPropertySelect dialog = new DlgEntityPropertySelect();
            dialog.IsEntityJoinProperty = true;
            // The chosen entity property comes back through dialog_DoBack, not as a return value.
            dialog.DoBack += new DlgEntityPropertySelect.DothingCallBack(dialog_DoBack);
            dialog.Show();
        }

        /// <summary>
        /// 场景事实确定Click事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        void dialog_DoBack(string name, string value)
        {
            txtEntityDetail.Text = string.IsNullOrEmpty(name) ? "" : name;
            // The value is wrapped into the stored form. For example, a value X becomes
            // "multiInstanceObjectByEntity(X)", which InitData later recognizes with its Contains
            // check.
            txtEntityDetail.Tag = "multiInstanceObjectByEntity(" + value + ")";
        }
        #endregion
    }
}
