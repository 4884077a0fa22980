/*
 * Handles the designer's process commands: creating a process from a server template, checking a
 * process before saving, saving it to the server as a process version or template, and writing it
 * to a local file. It also keeps the chart in step with process data and validation results, and
 * decides when property editors are enabled. Most commands follow one chain: show a progress
 * message, run the work later through OperationResult.WithDelay, build the process XML, and send
 * it through AppStaticWebRequest. A matching _After callback then updates AppStatic and hides the
 * progress message. AppStatic holds the shared state these methods read and write, such as the
 * current process, ids, the read-only flag and the selection.
 */
namespace VALRELIO.Workflow.Designer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using VALRELIO.Runtime.Validation;
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.ModelJson.ProcessModelObject;
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject;
    using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;
    using VALRELIO.Workflow.Chart;
    using VALRELIO.Workflow.Chart.Diagrams;
    using VALRELIO.Workflow.Chart.Diagrams.UI;
    using VALRELIO.Workflow.Chart.Drawing;
    using VALRELIO.Workflow.Chart.Drawing.UI;
    using VALRELIO.Workflow.Chart.ImageTools;
    using VALRELIO.Workflow.ChartForDesigner;
    using VALRELIO.Workflow.DAL.BaseDatas.Model;
    using VALRELIO.Workflow.Process;
    using VALRELIO.Workflow.Process.Parsers.XML;
    using VALRELIO.Workflow.Process.Validators;
    using System.Xml.Linq;
    using System.Reflection;
    using System.Windows.Media;
    using System.Windows.Controls;
    using VALRELIO.Workflow.Process.JMV;
    using VALRELIO.JsonData;
    using VALRELIO.Workflow.Process.Badge;
    using System.Windows;
    using Designer.Modles;
    using VALRELIO.Workflow.Process.JMV.TaskInstanceInfo;
    using VALRELIO.Workflow.Process.JMV.Service;
    using VALRELIO.Workflow.Process.JMV.Group;
    using VALRELIO.Workflow.Process.JMV.Variable;

    public partial class DesignerViewModel : DesignerBaseViewModel
    {
        #region 新建选项卡

        #region 获取数据字典

        /// <summary>
        /// 创建流程向导保存完毕后
        /// </summary>
        /// <param name="templateResult">流程数据结果对象，如果传过来的为空，则保存出错了</param>
        public void GetTemplateDataById_After(TemplateResult templateResult)
        {
            // A null result means the template load failed, so nothing is opened and only the
            // progress message is closed.
            if (templateResult != null)
            {
                // A fresh empty document is created before the template's chart and flow XML are
                // loaded into it; the other template callback does not do this step.
                this.File.NewDocumentNoStart();
                // The chart XML comes from the template's Args and the flow XML from its Content;
                // each is paired with the name the loader expects.
                List<DocumentXML> dataXmlList = new List<DocumentXML>();
                dataXmlList.Add(new DocumentXML() { strName = AppStatic.ChartXmlName, stream = templateResult.Args.StringToStream() });
                dataXmlList.Add(new DocumentXML() { strName = AppStatic.FlowXmlName, stream = templateResult.Content.StringToStream() });

                // Sets the document's origin to a template before loading, so code that reads
                // OpenDocumentFrom during or after the load sees the correct source.
                AppStatic.OpenDocumentFrom = AppStatic.OpenDocumentType.FromTemplate;
                this.NewProcessByDocumentXml(templateResult.Name, dataXmlList, false);
            }

            // Runs on both success and failure, so the progress message shown by the caller is
            // always closed.
            this.UI.HideProgress();
        }

        #endregion

        /// <summary>
        /// 使用模板创建GWF文件。注意：这里是覆盖后台数据，把后台所有数据更新
        /// </summary>
        [Command]
        public void ProcessNewFromTemplate()
        {
            // Keeps the code and version of the process open now, before the template replaces it,
            // in AppStatic.ProcessOldCode and ProcessOldVer.
            if (AppStatic.FlowChartObject.process != null)
            {
                AppStatic.ProcessOldCode = AppStatic.FlowChartObject.process.Code;
                AppStatic.ProcessOldVer = AppStatic.FlowChartObject.process.Version;
            }

            // Opens the template picker for process templates; the load starts only if the user
            // did not cancel.
            OpenTemplateModel.Link link = new OpenTemplateModel.Link("Process");
            OperationResult.Do(
                this.UI.ShowModal<OpenTemplateModel>(link), m =>
                {
                    if (!m.Canceled)
                    {
                        this.UI.ShowProgress("正在载入...");
                        // The request runs after the ShowWaitForAsynTime delay so the progress
                        // message can appear first; the dialog model is passed through as the
                        // delayed call's argument.
                        OperationResult.WithDelay<object>(
                           AppStatic.ShowWaitForAsynTime,
                           obj =>
                           {
                               OpenTemplateModel openTemplateModel = (OpenTemplateModel)obj;
                               AppStaticWebRequest staticWebRequest = new AppStaticWebRequest();
                               // Asks the server for the chosen template by id; the answer arrives
                               // in ProcessNewFromTemplate_bBack_After, which closes the progress
                               // message.
                               staticWebRequest.GetTemplateById(this.ProcessNewFromTemplate_bBack_After, openTemplateModel.CurrentTemplate.ID);
                               return null;
                           },
                           m);
                    }
                });
        }

        /// <summary>
        /// 添加流程权限
        /// </summary>
        public bool ProcessNewFromTemplateIsEnabled()
        {
            // Template creation overwrites the current process, so it is blocked whenever the
            // designer is read-only.
            return !AppStatic.ReadOnly;
        }
        #region 后台操作

        /// <summary>
        /// 服务器返回application/json类型数据
        /// </summary>
        /// <param name="templateResult">模板数据实体</param>
        private void ProcessNewFromTemplate_bBack_After(TemplateResult templateResult)
        {
            // A null template means the request failed; nothing is loaded, but the progress
            // message is still closed below.
            if (templateResult != null)
            {
                List<DocumentXML> dataXmlList = new List<DocumentXML>();
                dataXmlList.Add(new DocumentXML() { strName = AppStatic.ChartXmlName, stream = templateResult.Args.StringToStream() });
                dataXmlList.Add(new DocumentXML() { strName = AppStatic.FlowXmlName, stream = templateResult.Content.StringToStream() });
                AppStatic.OpenDocumentFrom = AppStatic.OpenDocumentType.FromTemplate;
                // The third argument is false here, the same value used in
                // GetTemplateDataById_After.
                this.NewProcessByDocumentXml(templateResult.Name, dataXmlList, false);
            }

            this.UI.HideProgress();
        }
        #endregion

        #endregion

        #region 工具菜单选项卡

        #region 校验流程数据是否合法

        /// <summary>
        /// 校验流程数据是否合法
        /// </summary>
        /// <param name="strCommand"></param>
        [Command]
        public void CheckFlowValidBeforeSave(string strCommand)
        {
            // strCommand is the key of another entry in Commands; it runs after validation only if
            // the user agrees or validation passes.
            this.UI.ShowProgress("正在校验流程数据");
            OperationResult.WithDelay(
               AppStatic.ShowWaitForAsynTime,
               obj =>
               {
                   return this.CheckFlowValidBeforeSaveBack(obj);
               },
               strCommand);
        }

        #region 后台操作

        /// <summary>
        /// 保存之前进行校验
        /// </summary>
        /// <returns>校验结果</returns>
        private object CheckFlowValidBeforeSaveBack(object strCommand)
        {
            // Runs system-level validation on the whole current process; the third argument passes
            // true, and a false result means at least one check failed.
            bool bResult = this.Validate(AppStatic.FlowChartObject.process, ProcessValidationType.System, true);
            if (bResult == false)
            {
                // On failure the user chooses whether to save anyway; the command name travels in
                // the object array so the callback knows what to run.
                this.UI.Confirm(
                        "校验未通过，是否继续保存？",
                        this.CheckFlowValidBeforeSave_After,
                        null,
                        new object[] { strCommand });
            }
            else
            {
                // On success the callback is called directly with Yes, so both paths run the
                // command in the same way.
                this.CheckFlowValidBeforeSave_After(MessageBoxResult.Yes, new object[] { strCommand }, null);
            }

            // Closes the progress message right after the prompt is shown; it does not wait for
            // the user's answer.
            this.UI.HideProgress(false);
            return null;
        }

        /// <summary>
        /// 保存之前进行校验
        /// </summary>
        /// <param name="result">选择时是否点击继续保存按钮</param>
        private void CheckFlowValidBeforeSave_After(MessageBoxResult result, object[] objs, string message)
        {
            // Looks the command up by name and runs it only if the user said Yes and the command
            // is currently enabled. For example, "SaveToDataBase" runs only while
            // SaveToDataBaseIsEnabled returns true.
            if (MessageBoxResult.Yes == result && this.Commands[objs[0].ToString()].CanExecute(null))
            {
                this.Commands[objs[0].ToString()].Execute(null);
            }
        }
        #endregion

        #endregion
            

        /// <summary>
        /// 流程管理：保存，导出到数据库
        /// 保存成功后，禁用保存功能
        /// </summary>
        [Command]
        public void SaveToDataBase()
        {
            // The save runs after a short delay through OperationResult.WithDelay so the progress
            // message can render first; SaveToDataBase_After finishes the save.
            this.UI.ShowProgress("正在保存流程数据");
            OperationResult.WithDelay(
               AppStatic.ShowWaitForAsynTime,
               obj =>
               {
                   return this.SaveToDataBaseBack(obj);
               },
               null);
        }

        #region 后台操作

        /// <summary>
        /// 流程管理：保存，导出到数据库
        /// </summary>
        private object SaveToDataBaseBack(object obj)
        {
            // Builds the process XML from the in-memory process model, kept apart from the diagram
            // data that GetDocumentData returns.
            XDocument xDoc = Utils.InitXml();

            Utils.ProcessToXML(xDoc, AppStatic.FlowChartObject.process);
            List<DocumentXML> dataXmlList = this.DocumentModel.GetDocumentData();

            AppStaticWebRequest staticWebRequest = new AppStaticWebRequest();

            Process.Process process = AppStatic.FlowChartObject.process;
            string[] orgs;
            string[] orgCodes;
            string[] orgScripts;
            // Collects the process organisations as three parallel arrays, where entry i of each
            // array belongs to the same organisation.
            this.GetProcessOrgNames(process, out orgCodes, out orgs, out orgScripts);
            // Flattens the process's name dictionary into two parallel arrays, where Keys[i] is a
            // dictionary key and Values[i] is the Value of its entry.
            string[] Keys = new string[process.Names.Values.Count];
            string[] Values = new string[process.Names.Values.Count];
            var ss = process.Names.Values.Keys.GetEnumerator();
            int i = 0;
            while (ss.MoveNext())
            {
                Keys[i] = ss.Current;
                Values[i] = process.Names.Values[ss.Current].Value;
                i++;
            }
            // GetExportToPng fills offsetRect with the image's offset, which is later subtracted
            // from node coordinates so they match the exported PNG.
            Rectangle2D offsetRect = Rectangle2D.Empty;
            string sImage = this.DocumentModel.GetExportToPng(ref offsetRect).BufferToBase64String();

            // The first document entry's stream gets the extra SimpleRoot block below before it is
            // sent.
            string sWorkflowXML = dataXmlList[0].stream.StreamToString();
            sWorkflowXML = GetSimpleXmlForPath(sWorkflowXML, offsetRect);

            // Sends all data in one request; the result arrives in SaveToDataBase_After, which
            // updates ids and the saved state.
            staticWebRequest.SaveDiagramToDataBase(
                this.SaveToDataBase_After,
                process.Code,
                process.Version,
                xDoc.ToString(),
                sWorkflowXML,
                sImage,
                Keys,
                Values,
                process.Description,
                orgCodes,
                orgs,
                orgScripts);
            this.UI.HideProgress();

            // Set as soon as the request is sent, before the server has answered.
            AppStatic.HaveSavedToDb = true;

            return null;
        }

        /// <summary>
        /// 获取智能化的XML，加速后台分析
        /// </summary>
        /// <param name="offsetRect"></param>
        /// <returns></returns>
        private string GetSimpleXmlForPath(string xml, Rectangle2D offsetRect)
        {
            // Builds one Item element per flowchart node that has a process object, giving its id,
            // node type and a box in image coordinates.
            string simpleXml = "  <SimpleRoot>";
            for (int i = 0; i < this.DocumentModel.Page.Shapes.Count; i++)
            {
                if (this.DocumentModel.Page.Shapes[i] is FlowChartNodeBase)
                {
                    FlowChartNodeBase flowChartNodeBase = this.DocumentModel.Page.Shapes[i] as FlowChartNodeBase;
                    if (flowChartNodeBase.HaveProcessObj)
                    {
                        // Coordinates are location minus the image offset, then location plus size
                        // minus the offset. For example, a node at (100,50) of size (80,40) with
                        // an offset of (20,10) gives (80,40) and (160,80). Ampersands in the id
                        // are escaped so the attribute stays well-formed.
                        simpleXml += "\r\n    <Item id=\"" + flowChartNodeBase.ObjectID.Replace("&", "&amp;") + "\" type=\"" + flowChartNodeBase.FlowNodeType + "\" coords=\"" + (flowChartNodeBase.Location - new Vector2D(offsetRect.X, offsetRect.Y)).ToString() + "," + (flowChartNodeBase.Size + flowChartNodeBase.Location - new Vector2D(offsetRect.X, offsetRect.Y)).ToString() + "\"/>";
                    }
                }
            }
            simpleXml += "\r\n  </SimpleRoot>";

            // Expects the input XML to end exactly with the seven characters "</Root>"; these are
            // cut off, the SimpleRoot block is added, and the root is closed again.
            return xml.Substring(0, xml.Length - 7) + simpleXml + "\r\n</Root>";
        }

        /// <summary>
        /// 获取orgNames
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        private void GetProcessOrgNames(Process.Process process, out string[] orgIDs, out string[] orgNames, out string[] orgScripts)
        {
            // All three arrays have the same length as process.Orgs, so an empty organisation list
            // gives three empty arrays.
            orgIDs = new string[process.Orgs.Count];
            orgNames = new string[process.Orgs.Count];
            orgScripts = new string[process.Orgs.Count];
            for (int i = 0; i < process.Orgs.Count; i++)
            {
                orgIDs[i] = process.Orgs[i].Value;
                orgNames[i] = process.Orgs[i].Name;
                // The script entry is always an empty string.
                orgScripts[i] = "";//没有该功能了，所以留空白
            }
        }

        /// <summary>
        /// 流程管理：保存，导出到数据库保存完毕后
        /// </summary>
        /// <param name="dataResult">流程数据结果对象，如果传过来的为空，则保存出错了</param>
        private void SaveToDataBase_After(ProcessVersionSaveResult dataResult)
        {
            // Success requires both a result and a positive VersionID; otherwise only the dialog
            // flag and the progress message are reset.
            if (dataResult != null && dataResult.VersionID > 0)
            {
                // A value of -1 means there is no new record to show in the project grid; real ids
                // are set only for a process or version created by this save.
                long processRefreshId = -1;
                long processVersionRefreshId = -1;
                // An empty ProcessCode or a VersionID of zero or less means the process or version
                // did not exist before this save. These checks must run before the AppStatic
                // values are overwritten below.
                if (string.IsNullOrEmpty(AppStatic.ProcessCode))
                {
                    processRefreshId = dataResult.ProcessID;
                }

                if (AppStatic.VersionID <= 0)
                {
                    processVersionRefreshId = dataResult.VersionID;
                }

                AppStatic.ProcessID = dataResult.ProcessID;
                AppStatic.VersionID = dataResult.VersionID;
                AppStatic.ProcessCode = dataResult.ProcessCode;
                AppStatic.ProcessVer = dataResult.ProcessVer;

                // Marks the document as unmodified, which turns off SaveToDataBaseIsEnabled until
                // the next edit.
                this.DocumentModel.ChangeTracker.MarkSaved();
                // Points the hosting tab at the saved process id and the current document name.
                this.UpdateHtmlTab((dataResult.ProcessID).ToString(), this.DocumentModel.DocumentName);

                this.ProjectGridRefresh(processRefreshId, processVersionRefreshId);
            }

            AppStatic.CanShowDialog = true;
            this.UI.HideProgress();
        }

        #endregion


        /// <summary>
        /// 流程管理：保存，导出到数据库是否有权限
        /// </summary>
        /// <returns></returns>
        public bool SaveToDataBaseIsEnabled()
        {
            try
            {
                // Saving needs a writable designer, an active document and unsaved changes; any
                // exception while reading these returns false.
                return !AppStatic.ReadOnly && this.IsDocumentActive && this.DocumentModel.IsDocumentModified;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// 流程管理：保存，导出到数据库
        /// 保存成功后，禁用保存功能
        /// </summary>
        [Command]
        public void SaveTemplateToDataBase()
        {
            // Opens a name dialog filled with the current template name; the entered name goes to
            // SaveTemplateToDataBase_GetName.
            DesignerTemplateSave designerTemplateSave = new DesignerTemplateSave();
            designerTemplateSave.AfterArg = false;
            designerTemplateSave.SetText(AppStatic.TemplateName);
            designerTemplateSave.AfterDone = this.SaveTemplateToDataBase_GetName;
            designerTemplateSave.Show();
        }
        /// <summary>
        /// 流程管理：保存，导出到数据库是否有权限
        /// </summary>
        /// <returns></returns>
        public bool SaveTemplateToDataBaseIsEnabled()
        {
            // Same rule as SaveToDataBaseIsEnabled but without exception handling.
            return !AppStatic.ReadOnly && this.IsDocumentActive && this.DocumentModel.IsDocumentModified;
        }

        /// <summary>
        /// 流程管理：保存，导出到数据库是否显示
        /// </summary>
        public Visibility SaveTemplateToDataBaseVisible
        {
            get
            {
                // The overwrite-template command is shown only while the designer is editing an
                // existing template with a positive id.
                if (AppStatic.TemplateID <= 0)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        #region 后台操作
        /// <summary>
        /// 流程管理：保存，导出到数据库弹出输入框获得名称后回调函数
        /// </summary>
        /// <param name="strName"></param>
        private void SaveTemplateToDataBase_GetName(string strName, object obj)
        {
            this.UI.ShowProgress("正在导出流程模板数据");
            // The name and the dialog's extra object are packed into an object array, which
            // SaveTemplateToDataBase_GetNameBack unpacks by position: 0 for the name, 1 for the
            // object.
            OperationResult.WithDelay(
               AppStatic.ShowWaitForAsynTime,
               objArg =>
               {
                   return this.SaveTemplateToDataBase_GetNameBack(objArg);
               },
               new object[] { strName, obj });
        }

        /// <summary>
        /// 后台操作，保存模板
        /// </summary>
        /// <param name="objArg"></param>
        /// <returns></returns>
        private object SaveTemplateToDataBase_GetNameBack(object objArg)
        {
            string strName = (string)((object[])objArg)[0];
            object obj = ((object[])objArg)[1];
            XDocument xDoc = Utils.InitXml();

            Utils.ProcessToXML(xDoc, AppStatic.FlowChartObject.process);
            List<DocumentXML> dataXmlList = this.DocumentModel.GetDocumentData();

            AppStaticWebRequest staticWebRequest = new AppStaticWebRequest();
            // Passes false as the second argument, while SaveAsTemplateFile passes true; both send
            // the type "Process", the process XML and the first document entry's content.
            staticWebRequest.SaveTemplate(
                this.SaveTemplateToDataBase_After,
                false,
                strName,
                "Process",
                null,
                xDoc.ToString(),
                dataXmlList[0].stream.StreamToString(),
                null);

            // The template name and tab title are updated as soon as the request is sent, before
            // the server confirms.
            AppStatic.TemplateName = strName;
            this.UpdateHtmlTab(null, "模板：" + strName);
            AppStatic.HaveSavedToDb = true;

            return null;
        }

        /// <summary>
        /// 流程管理：保存，导出到数据库保存完毕后
        /// </summary>
        /// <param name="newTemplateID">流程数据结果对象，如果传过来的为空，则保存出错了</param>
        private void SaveTemplateToDataBase_After(long newTemplateID)
        {
            // A positive id means the save worked; the document is marked saved and the template
            // grid is refreshed with -1, so no new template is selected.
            if (newTemplateID > 0)
            {
                this.DocumentModel.ChangeTracker.MarkSaved();
                this.TemplateGridRefresh(-1);
            }

            AppStatic.CanShowDialog = true;
            this.UI.HideProgress();
        }
        #endregion


        /// <summary>
        /// 流程管理：另存为模板文件, 另存为一个新的Process模板，占用一个位置
        /// </summary>
        [Command]
        public void SaveAsTemplateFile()
        {
            DesignerTemplateSave designerTemplateSave = new DesignerTemplateSave();
            // The name dialog starts with the process name; the entered name goes to
            // SaveAsTemplateFile_GetName.
            designerTemplateSave.SetText(AppStatic.FlowChartObject.process.Name);
            designerTemplateSave.AfterDone = this.SaveAsTemplateFile_GetName;
            designerTemplateSave.Show();
        }
        /// <summary>
        /// 流程管理：另存为模板文件是否有权限
        /// </summary>
        /// <returns></returns>
        public bool SaveAsTemplateFileIsEnabled()
        {
            // Unlike the overwrite command, this one does not need unsaved changes.
            return !AppStatic.ReadOnly && this.IsDocumentActive;
        }

        #region 后台操作
        /// <summary>
        /// 保存为新的模板类型，占用一个位置
        /// </summary>
        /// <param name="strName"></param>
        private void SaveAsTemplateFile_GetName(string strName, object obj)
        {
            this.UI.ShowProgress("正在导出流程数据");
            // Uses the same name-and-object packing as the overwrite path; the background step
            // unpacks them by position.
            OperationResult.WithDelay(
               AppStatic.ShowWaitForAsynTime,
               objArg =>
               {
                   return this.SaveAsTemplateFile_GetNameBack(objArg);
               },
               new object[] { strName, obj });
        }

        /// <summary>
        /// 后台操作，保存模板
        /// </summary>
        /// <param name="objArg"></param>
        /// <returns></returns>
        private object SaveAsTemplateFile_GetNameBack(object objArg)
        {
            string strName = (string)((object[])objArg)[0];
            object obj = ((object[])objArg)[1];


            XDocument xDoc = Utils.InitXml();

            Utils.ProcessToXML(xDoc, AppStatic.FlowChartObject.process);
            List<DocumentXML> dataXmlList = this.DocumentModel.GetDocumentData();

            AppStaticWebRequest staticWebRequest = new AppStaticWebRequest();
            // Passes true as the second argument. Unlike the overwrite path, it changes neither
            // AppStatic.TemplateName, the tab title nor HaveSavedToDb.
            staticWebRequest.SaveTemplate(
                this.SaveAsTemplateFile_After,
                true,
                strName,
                "Process",
                null,
                xDoc.ToString(),
                dataXmlList[0].stream.StreamToString(),
                null);

            return null;
        }

        /// <summary>
        /// 流程管理：保存，导出到数据库保存完毕后
        /// </summary>
        /// <param name="newTemplateID">流程数据结果对象，如果传过来的为空，则保存出错了</param>
        private void SaveAsTemplateFile_After(long newTemplateID)
        {
            // The grid is refreshed with the new template id; the document's changes are not
            // marked saved here.
            if (newTemplateID > 0)
            {
                this.TemplateGridRefresh(newTemplateID);
            }

            this.UI.HideProgress();

        }
        #endregion


        /// <summary>
        /// 流程管理：保存，导出到数据库文件
        /// </summary>
        [Command]
        public void SaveAsGWFFile()
        {
            // Only the flow XML made from the current process is put in the list handed to
            // SaveDocument; SaveDocument's own parameters decide what else is written.
            XDocument xDoc = Utils.InitXml();

            Utils.ProcessToXML(xDoc, AppStatic.FlowChartObject.process);
            List<DocumentXML> dataXmlList = new List<DocumentXML>();
            dataXmlList.Add(new DocumentXML() { strName = AppStatic.FlowXmlName, stream = xDoc.ToString().StringToStream() });

            bool bResult = this.DocumentModel.SaveDocument(true, true, null, dataXmlList, null, null, true);
        }
        /// <summary>
        /// 流程管理：保存，导出到数据库文件是否有权限
        /// </summary>
        /// <returns></returns>
        public bool SaveAsGWFFileIsEnabled()
        {
            // Saving to a file needs only an active document, so it stays enabled when the
            // designer is read-only.
            return this.IsDocumentActive;
        }

        #endregion

        /// <summary>
        /// 设置只读层级置为可写
        /// </summary>
        /// <param name="bSet"></param>
        /// <param name="setValue"></param>
        private void AfterSetOtherPropertyCanWrite(bool bSet, bool setValue)
        {
            // When bSet is true, Other1PropertyKey is excluded from writing to the file; setValue
            // is not read.
            if (bSet)
            {
                Element.Other1PropertyKey.CanWriteToFile = false;
            }
        }

        #region 设置Process数据项以及其他jgraphx属性

        #region 当窗体发生变化后，为其他0刷新树节点数据
        /// <summary>
        /// While true, OtherChangeForWorkflow ignores changes, so Other0 data is not parsed back
        /// into the process.
        /// </summary>
        public bool PauseOtherChange0
        {
            get
            {
                return pauseOtherChange0;
            }
            set
            {
                pauseOtherChange0 = value;
            }
        }

        /// <summary>
        /// 数据修改后，将其他0的内容解析到对应的流程节点
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="oldObj"></param>
        /// <param name="newObj"></param>
        /// <param name="propertyName"></param>
        private void OtherChangeForWorkflow(Element elem, object oldObj, object newObj, string propertyName)
        {
            // Lets callers change Other0 in bulk without writing each change into the process
            // model.
            if (this.PauseOtherChange0)
            {
                return;
            }

            Node node = null;
            // The page stands for the process itself; any other element is looked up by ObjectID
            // among the process's units, with true as the second argument.
            if (object.Equals(AppStatic.DocumentModel.Page, elem))
            {
                node = AppStatic.FlowChartObject.process;
            }
            else
            {
                node = AppStatic.FlowChartObject.process.TryGetUnitByID(elem.ObjectID, true);
            }

            // Nothing happens if no unit matches the element or its Other0 is null; otherwise the
            // Other0 text is parsed onto the node.
            if (node != null && elem.Other0 != null)
            {
                elem.Other0.ToString().TryProcessXMLToObject(node);
            }
        }

        #endregion


        /// <summary>
        /// 实例化后，清除图片数据
        /// </summary>
        /// <param name="element"></param>
        private void AfterCreateUIElement(Element element)
        {
            // Only PictureBlockRange elements are handled; others pass through unchanged.
            if (element is PictureBlockRange)
            {
                (element as PictureBlockRange).ClearDicChildrenSet();
            }
        }

        /// <summary>
        /// While true, OtherChangeForValidation ignores validation-result changes and leaves line
        /// colours and error icons as they are.
        /// </summary>
        public bool PauseOtherChange1
        {
            get
            {
                return pauseOtherChange1;
            }
            set
            {
                pauseOtherChange1 = value;
            }
        }
        #region 当窗体发生变化后，为其他1刷新树节点数据
        /// <summary>
        /// 校验结果变化后，更新线条颜色或节点的错误标记
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="oldObj"></param>
        /// <param name="newObj"></param>
        /// <param name="propertyName"></param>
        private void OtherChangeForValidation(Element elem, object oldObj, object newObj, string propertyName)
        {
            if (this.PauseOtherChange1)
            {
                return;
            }

            // Both values are read as lists of ValidationResult; any other type counts as null,
            // which is the same as empty.
            List<ValidationResult> oldResultS = oldObj as List<ValidationResult>;
            List<ValidationResult> newResultS = newObj as List<ValidationResult>;

            // Only a switch between no errors and some errors changes the look. For example, going
            // from 0 to 2 results turns the line red, while going from 2 to 3 leaves it red.
            if (elem is FlowCharConnectBase) //设置线条
            {
                FlowCharConnectBase connectBase = elem as FlowCharConnectBase;
                if (newResultS == null || newResultS.Count == 0)
                {
                    if (oldResultS == null || oldResultS.Count == 0)
                    {
                        return;
                    }

                    // Undo recording is paused while the stroke changes so the colour change is
                    // not added to undo history; the earlier flag value is restored afterwards,
                    // keeping any outer pause.
                    bool bUndoService0222 = AppStatic.PauseUndoService;
                    AppStatic.PauseUndoService = true;
                    connectBase.Stroke = new SolidFill(Colors.Black);
                    AppStatic.PauseUndoService = bUndoService0222;
                }
                else
                {
                    if (oldResultS != null && oldResultS.Count > 0)
                    {
                        return;
                    }

                    bool bUndoService0222 = AppStatic.PauseUndoService;
                    AppStatic.PauseUndoService = true;
                    connectBase.Stroke = new SolidFill(Colors.Red);
                    AppStatic.PauseUndoService = bUndoService0222;
                }

                return;
            }

            //设置点
            if (elem is Page) //页面时，取出错的节点
            {
                // For page-level results, the marker goes on the shape whose id is ProcessErrorID;
                // if that lookup gives no PictureBlockRange, the method returns below.
                elem = AppStatic.DocumentModel.TryGetShapeById(this.ProcessErrorID);
            }

            PictureBlockRange dropRectangle2 = elem as PictureBlockRange; ;
            if (dropRectangle2 == null)
            {
                return;
            }

            // As with lines, only a switch between empty and non-empty results changes the error
            // icon and its tooltip.
            if (newResultS == null || newResultS.Count == 0)
            {
                if (oldResultS == null || oldResultS.Count == 0)
                {
                    return;
                }

                dropRectangle2.HiddenChildImage(this.strErrorName, true);
                if (dropRectangle2.RegisterToolTip != null)
                {
                    dropRectangle2.RegisterToolTip.UnRegisterToolTip();
                    // The tooltip reference is cleared so the next error can register a new one.
                    dropRectangle2.RegisterToolTip = null;
                }
            }
            else
            {
                if (oldResultS != null && oldResultS.Count > 0)
                {
                    return;
                }

                // If an icon is already shown, it and its tooltip are removed first so only one
                // error icon stays on the shape.
                if (dropRectangle2.IsShowChildImage(this.strErrorName))
                {
                    dropRectangle2.HiddenChildImage(this.strErrorName, true);
                    if (dropRectangle2.RegisterToolTip != null)
                    {
                        dropRectangle2.RegisterToolTip.UnRegisterToolTip();
                    }
                }
                // Shows a 12 by 12 error image from the chart assembly and ties a tooltip to it
                // through AppStatic.ToolTip.
                Image image = dropRectangle2.ShowChildImage(0, this.strErrorName, null, "VALRELIO.Workflow.Chart", "images/错误.png", 12d, 12d);
                dropRectangle2.RegisterToolTip = new RegisterToolTip(image, dropRectangle2, AppStatic.ToolTip);
                
            }
        }

        #endregion

        #region 属性编辑器

        #region 属性编辑器

        /// <summary>
        /// 点击全属性后执行
        /// </summary>
        [Command]
        public void ObjectPropertyAll()
        {
            //点击RibbonTabItem时，弹出对应界面
            this.ObjectProperty(1);
        }
        /// <summary>
        /// 全属性编辑器是否可用
        /// </summary>
        /// <returns></returns>
        public bool ObjectPropertyAllIsEnabled()
        {
            if (this.DocumentModel == null)
            {
                return false;
            }

            // With several shapes selected the full editor is off; with none, the type checked is
            // "Process".
            int iCount = AppStatic.CurrentOneObjectCount;

            if (iCount > 1)
            {
                return false;
            }

            string strFlowType = "Process";

            if (iCount == 1)
            {
                // The type comes from FlowLineType for connectors and FlowNodeType for nodes; any
                // other selected element keeps "Process".
                if (AppStatic.CurrentOneObject is FlowCharConnectBase)
                {
                    strFlowType = (AppStatic.CurrentOneObject as FlowCharConnectBase).FlowLineType;
                }
                else if (AppStatic.CurrentOneObject is FlowChartNodeBase)
                {
                    strFlowType = (AppStatic.CurrentOneObject as FlowChartNodeBase).FlowNodeType;
                }
            }

            // The full editor is on for every type except the excluded annotation-like types
            // listed below.
            return this.ObjectPropertyNotContain(strFlowType);
        }

        /// <summary>
        /// 全属性编辑器是否可用
        /// </summary>
        /// <returns></returns>
        private bool ObjectPropertyNotContain(string strFlowType)
        {
            //不可用的：备注,分组,泳道
            if (this.ObjectPropertyNotContain_List == null)
            {
                // The list is built on first use and reused; the check is case-sensitive, exact
                // string matching.
                this.ObjectPropertyNotContain_List = new List<string>();
                this.ObjectPropertyNotContain_List.Add("Pool");
                this.ObjectPropertyNotContain_List.Add("Group");
                this.ObjectPropertyNotContain_List.Add("Label");
                this.ObjectPropertyNotContain_List.Add("Note");
                this.ObjectPropertyNotContain_List.Add("Tip");
                this.ObjectPropertyNotContain_List.Add("ProcessTip");
                this.ObjectPropertyNotContain_List.Add("Callout");
                this.ObjectPropertyNotContain_List.Add("CalloutCloud");
                this.ObjectPropertyNotContain_List.Add("CalloutEllipse");
                this.ObjectPropertyNotContain_List.Add("CalloutRectangle");
                this.ObjectPropertyNotContain_List.Add("DottedLine");
                this.ObjectPropertyNotContain_List.Add("DottedLineObj");
            }

            return !this.ObjectPropertyNotContain_List.Contains(strFlowType);
        }

        /// <summary>
        /// 点击引导属性后执行
        /// </summary>
        [Command]
        public void ObjectPropertyGuide()
        {
            //点击RibbonTabItem时，弹出对应界面
            this.ObjectProperty(0);
        }
        /// <summary>
        /// 引导属性编辑器是否可用
        /// </summary>
        /// <returns></returns>
        public bool ObjectPropertyGuideIsEnabled()
        {
            if (this.DocumentModel == null)
            {
                return false;
            }

            // Same selection rules as ObjectPropertyAllIsEnabled, but allowed types come from an
            // include list instead of an exclude list.
            int iCount = AppStatic.CurrentOneObjectCount;

            if (iCount > 1)
            {
                return false;
            }

            string strFlowType = "Process";

            if (iCount == 1)
            {
                if (AppStatic.CurrentOneObject is FlowCharConnectBase)
                {
                    strFlowType = (AppStatic.CurrentOneObject as FlowCharConnectBase).FlowLineType;
                }
                else if (AppStatic.CurrentOneObject is FlowChartNodeBase)
                {
                    strFlowType = (AppStatic.CurrentOneObject as FlowChartNodeBase).FlowNodeType;
                }
            }

            return this.ObjectPropertyContainGuide(strFlowType);
        }
        /// <summary>
        /// 引导属性编辑器是否可用
        /// </summary>
        /// <returns></returns>
        private bool ObjectPropertyContainGuide(string strFlowType)
        {
            //可用的：所有节点
            if (this.ObjectPropertyContainGuide_List == null)
            {
                // Only these process and node types allow the guided editor; lines and other types
                // not in the list are refused.
                this.ObjectPropertyContainGuide_List = new List<string>();
                this.ObjectPropertyContainGuide_List.Add("Process");
                this.ObjectPropertyContainGuide_List.Add("UserTask");
                this.ObjectPropertyContainGuide_List.Add("ApprovalTask");
                this.ObjectPropertyContainGuide_List.Add("VoteTask");
                this.ObjectPropertyContainGuide_List.Add("ServiceTask");
                this.ObjectPropertyContainGuide_List.Add("CallActivity");
                this.ObjectPropertyContainGuide_List.Add("ConditionGateway");
                this.ObjectPropertyContainGuide_List.Add("ConditionActivity");
            }

            return this.ObjectPropertyContainGuide_List.Contains(strFlowType);
        }
        /// <param name="iPropertyType"></param>
        public void ObjectProperty(int iPropertyType = 1)
        {
            // iPropertyType is 1 from ObjectPropertyAll and 0 from ObjectPropertyGuide; it is
            // passed on unchanged.
            if (this.DocumentModel == null)
            {
                return;
            }

            // With nothing selected, the process's own properties are shown.
            if (AppStatic.CurrentOneObjectCount == 0)
            {
                this.PropertyProcess(iPropertyType);
                return;
            }

            if (AppStatic.CurrentOneObjectCount == 1)
            {
                if (AppStatic.CurrentOneObject is FlowChartNodeBase)
                {
                    this.PropertyNode(AppStatic.CurrentOneObject as FlowChartNodeBase, iPropertyType);
                    return;
                }
                else if (AppStatic.CurrentOneObject is FlowCharConnectBase)
                {
                    FlowCharConnectBase connect = AppStatic.CurrentOneObject as FlowCharConnectBase;
                    // A connector with no process object opens no editor and shows no message.
                    if (!connect.HaveProcessObj)
                    {
                        return;
                    }
                    this.PropertyTransition(connect, iPropertyType);
                    return;
                }
                else
                {
                    this.UI.ShowMessage("选择了不可识别的节点，没有可用的属性框。", null, false, null, MessageBoxIcon.Information, null);
                }
            }
            else
            {
                // A selection of two or more shapes only gets an information message.
                this.UI.ShowMessage("选择多于一个节点，没有可用的属性框。", null, false, null, MessageBoxIcon.Information, null);
            }
        }

        /// <summary>
        /// 按形状类型的配置加载插件并执行其方法
        /// </summary>
        /// <param name="strTypeName">形状类型名</param>
        /// <param name="obj">传入的对象，执行后为插件方法的返回值</param>
        /// <param name="strDll">程序集属性名</param>
        /// <param name="strClass">类属性名</param>
        /// <param name="strFun">方法属性名</param>
        /// <param name="dialogParam">对话框参数</param>
        /// <returns>是否找到插件并已执行</returns>
        private bool GetPluginHaveDone(string strTypeName, ref object obj, string strDll, string strClass, string strFun, ViewDilalogParam dialogParam = null)
        {
            bool bHaveDone = false;
            // The shape type's XML entry names the plugin; strDll, strClass and strFun are
            // attribute names looked up in that entry, not values themselves.
            XElement shapeTypeElement = DynamicLoadXap.GetShapeTypeXElement(strTypeName);
            // The plugin runs only when the assembly attribute exists and is not empty; otherwise
            // obj is left unchanged and false is returned.
            if (shapeTypeElement != null && shapeTypeElement.Attribute(strDll) != null && !string.IsNullOrEmpty(shapeTypeElement.Attribute(strDll).Value))
            {
                Assembly assembly = DynamicLoadDll.GetShapeAssembly(shapeTypeElement.Attribute(strDll).Value);
                // Creates the class named by the strClass attribute and finds the method named by
                // the strFun attribute through reflection.
                object plugin = assembly.CreateInstance(shapeTypeElement.Attribute(strClass).Value);
                MethodInfo method = plugin.GetType().GetMethod(shapeTypeElement.Attribute(strFun).Value);
                object[] args = null;
                // The plugin method gets the type name and obj, plus dialogParam only when one is
                // given, so its signature must match the number of arguments passed.
                if (dialogParam != null)
                {
                    args = new object[] { strTypeName, obj, dialogParam };
                }
                else
                {
                    args = new object[] { strTypeName, obj };
                }

                // Whatever the plugin returns replaces obj for the caller through the ref
                // parameter.
                obj = method.Invoke(plugin, args);
                bHaveDone = true;
            }

            return bHaveDone;
        }
        #endregion

        #endregion

        #endregion
    }
}
