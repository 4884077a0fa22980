/*
 * Tab page that hands a received UI object to two child controls and runs their validation when it
 * loads. On Loaded, a non-null ReceiveUI is copied into controlUI and controlUITemplate, together
 * with UITemplateType, and ValidaUI runs; a null one clears both controls. Both properties are
 * read only at that moment, so they need to be set before the page loads.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Dictionaries;
using VALRELIO.Workflow.Process.RunTime;
using VALRELIO.Workflow.Process.JsonDataType.Json4Server.Organization;
using VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject;
using VALRELIO.Workflow.Process.JsonDataType.Json4Server.Bind;
using VALRELIO.Workflow.Chart;
using System.Windows;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Designer
{
    public partial class TabUIandUITemplate : MyTabBasePage
    {
        private UI _receiveUI;

        public UI ReceiveUI
        {
            get { return _receiveUI; }
            set { this._receiveUI = value; }
        }

        public ProcessValidationResults ErrorsResults { get; set; }

        public string UITemplateType { get; set; }

        public TabUIandUITemplate()
        {
            InitializeComponent();
            Loaded += TabUIandUITemplate_Loaded;
        }

        void TabUIandUITemplate_Loaded(object sender, RoutedEventArgs e)
        {
            if (ReceiveUI != null)
            {
                this.InitData();
                this.ValidaUI();
            }
            else
                this.ClearData();
        }

       

        #region Method

        private void InitData()
        {
      
            this.controlUI.ReceiveUI = ReceiveUI;
            this.controlUITemplate.UITemplateType = UITemplateType;
            this.controlUITemplate.ReceiveUI = ReceiveUI;
        }

        private void ClearData()
        {
           
            this.controlUI.ReceiveUI = null;
            this.controlUITemplate.ReceiveUI = null; 
        }

        #region 界面验证
        /// <summary>
        /// Does nothing without validation results; otherwise the results go to controlUI for its
        /// own check, then to ValidationTool along with the dictionary from GetDicValidaUI.
        /// </summary>
        public void ValidaUI()
        {
            if (ErrorsResults == null || ErrorsResults.Results == null)
                return;
      
            this.controlUI.ErrorsResults = ErrorsResults;

            controlUI.ValidaUI();

            ValidationTool.ValidaEelement(ErrorsResults, GetDicValidaUI());
        }

        /// <summary>
        /// Returns null when ReceiveUI or its URL is null, and an empty dictionary otherwise.
        /// </summary>
        private Dictionary<string, object> GetDicValidaUI()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            if (ReceiveUI == null || ReceiveUI.URL == null)
                return null;

            return dic;
        }
        #endregion

        #endregion




    }
}
