/*
 * Boots the Silverlight designer in stages. The constructor starts plugin loading and Startup
 * keeps its arguments; once plugins are loaded, StartApp replays those arguments into
 * Application_Startup. That method copies the host page's init parameters into AppStatic according
 * to fileType, then issues one or two asynchronous requests. Each callback raises a counter, and
 * LoadDesigner makes a DesignerControl the root visual only after every expected response has
 * arrived. Errors are passed to the hosting page by evaluating its ShowSilverlightError script
 * function.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using System.Collections.Generic;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public partial class App : Application
    {

        public App()
        {

            this.Startup += this.MyApplication_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();

            // The real startup work waits until plugin loading calls StartApp.
            VALRELIO.Workflow.Chart.AppStatic.AfterLoadPluginXapAction = new Action(StartApp);
            VALRELIO.Workflow.Chart.AppStatic.LoadPluginXap();
        }

        /// <summary>
        /// 插件管理类初始化后调用的方法
        /// </summary>
        public void StartApp()
        {
            // Uses the sender and arguments captured by MyApplication_Startup, because the init
            // parameters come from the Startup event arguments.
            Application_Startup(Application_sender, Application_e);
        }


        private object Application_sender;
        private StartupEventArgs Application_e;
        /// <summary>
        /// Only stores the event arguments; parsing waits until the plugins are loaded.
        /// </summary>
        void MyApplication_Startup(object sender, StartupEventArgs e)
        {
            Application_sender = sender;
            Application_e = e;
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void HideProcess()
        {

            if (AppStatic.DesignerModel != null)
            {
                AppStatic.DesignerModel.HideProgress();
            }
        }

        /// <summary>
        /// Without a debugger the exception is always marked handled and reported to the page. With
        /// a debugger attached, it is marked handled only when AppStatic.CanShowDialog is false.
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            HideProcess();
            // 当调试模式下，不弹出描述该应用程序中的异常。
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // 在未处理异常时，发出一个描述该异常的错误消息。
                e.Handled = true;   //告诉.NET不要再处理了，我们接管
                //这样展示错误消息弹出框会导致死锁，所以不能直接弹出了，要放到客户端主线程
                Deployment.Current.Dispatcher.BeginInvoke(() => ReportErrorToDOM(e));
            }

            if (!VALRELIO.Workflow.Chart.AppStatic.CanShowDialog)
            {
                e.Handled = true;
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            if(e.ExceptionObject == null)
            {
                return;
            }

            // Double quotes become single quotes and CRLF pairs become a literal backslash-n, so
            // the text can sit inside the double-quoted JavaScript string built below.
            string errMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
            errMsg = errMsg.Replace('"', '\'').Replace("\r\n", @"\n");
            HtmlPage.TryEval("ShowSilverlightError(\"Silverlight 应用程序中未处理的错误 " + errMsg.Replace("\"","\\\"") + "\");", true);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (App.Current.IsRunningOutOfBrowser)
            {
                App.Current.MainWindow.Close();
            }

            try
            {
                // A missing key, a value that will not parse as long or int, or an unknown
                // fileType all end in the catch block. That block shows the message in the page
                // and stops startup.
                AppStatic.FileType = e.InitParams["fileType"].ToString();
                
                if (e.InitParams.ContainsKey("webRequestUrl") && 
                    !string.IsNullOrEmpty(e.InitParams["webRequestUrl"].ToString()))
                {
                    AppStatic.strWebRequestUrl = e.InitParams["webRequestUrl"].ToString();
                }

                // "0" sets up a process definition with its code, versions and IDs; "1" sets up a
                // template by ID, name and kind.
                switch (AppStatic.FileType)
                {
                    case "0":
                        // Most flags are true only for "1", but loadXmlByProcessCode and readOnly
                        // are true for any value other than "0".
                        AppStatic.LoadXmlByProcessCode = e.InitParams["loadXmlByProcessCode"].ToString() != "0";
                        AppStatic.ModuleFullCode = e.InitParams["moduleFullCode"].ToString();
                        AppStatic.BizKind = e.InitParams["kind"].ToString();
                        AppStatic.IsBizComponent = e.InitParams["bizComponent"].ToString() == "1";
                        AppStatic.ProcessID = long.Parse(e.InitParams["processId"].ToString());
                        AppStatic.VersionID = long.Parse(e.InitParams["versionId"].ToString());
                        AppStatic.IsCopy = e.InitParams["isCopy"].ToString() == "1";
                        AppStatic.ReadOnly = e.InitParams["readOnly"].ToString() != "0";
                        AppStatic.ProcessCode = e.InitParams["processCode"].ToString();
                        AppStatic.ProcessVer = int.Parse(e.InitParams["processVer"].ToString());
                        AppStatic.ProcessType = e.InitParams["processType"].ToString();
                        AppStatic.ProcessNameLangObj = e.InitParams["processNameLangObj"].ToString();
                        AppStatic.NeedGetNewProcessCode = e.InitParams["needGetNewProcessCode"].ToString() == "1";
                        AppStatic.NeedGetNewProcessVersion = e.InitParams["needGetNewProcessVersion"].ToString() == "1";
                        AppStatic.PriorProcessCode = e.InitParams["priorProcessCode"].ToString();
                        AppStatic.PriorProcessVer = int.Parse(e.InitParams["priorProcessVer"].ToString());
                        AppStatic.ShowLoadDocumentGuide = e.InitParams["showLoadDocumentGuide"].ToString() == "1";
                        break;

                    case "1":

                        AppStatic.ModuleFullCode = e.InitParams["moduleFullCode"].ToString();
                        AppStatic.IsBizComponent = e.InitParams["bizComponent"].ToString() == "1";
                        AppStatic.TemplateID = long.Parse(e.InitParams["templateID"].ToString());
                        AppStatic.TemplateName = e.InitParams["templateName"].ToString();
                        AppStatic.TemplateKind = e.InitParams["templateKind"].ToString();
                        AppStatic.ReadOnly = e.InitParams["readOnly"].ToString() != "0";
                        break;

                    default: throw new NotSupportedException();
                }

            }
            catch (Exception ex)
            {
                HtmlPage.TryEval("ShowSilverlightError(\"参数错误:" + ex.Message.Replace("\"", "\\\"") + "\");", true);
                return;
            }
            
            // An empty message clears any error the page showed earlier.
            HtmlPage.TryEval("ShowSilverlightError(\"\");", true);
            AppStaticWebRequest db = new AppStaticWebRequest();
            // Counts the responses expected: the template list always, plus the business component
            // when IsBizComponent is set. For example, with IsBizComponent false the count drops
            // to 1, so the template callback alone opens the designer.
            NeedLoadDataCount = 2;
            if (AppStatic.IsBizComponent)
            {
                db.GetBizComponent(this.LoadBizComponent_After);
            }
            else
            {
                NeedLoadDataCount--;
            }
            db.GetTemplateList(this.LoadNodeTemplate_After, AppStatic.ModuleFullCode, "Activity", true);
        }

        private void LoadBizComponent_After(BizComponent bizCom)
        {
            AppStatic.BizComponent = bizCom;
            // Whichever callback arrives last brings LoadDataCount up to NeedLoadDataCount, so the
            // order of the responses does not matter.
            LoadDataCount++;
            LoadDesigner();
        }

        private void LoadNodeTemplate_After(List<TemplateResult> listTemplateData)
        {
            AppStatic.ListTemplateData = listTemplateData;
            LoadDataCount++;
            LoadDesigner();
        }

        int NeedLoadDataCount = 2;
        int LoadDataCount = 0;
        void LoadDesigner()
        {
            // Using <= instead of == still opens the designer if the count goes past the expected
            // number.
            if (NeedLoadDataCount <= LoadDataCount)
            {
                DesignerControl designer = new DesignerControl();
                designer.BNeedLoadDocument = true;
                this.RootVisual = designer;
            }
        }

        private void Application_CheckAndDownloadUpdateCompleted(object sender, CheckAndDownloadUpdateCompletedEventArgs e)
        {
            // An error is reported first. The success message appears only when an update was
            // actually downloaded.
            if (e.Error != null)
            {
                HtmlPage.TryEval("ShowSilverlightError(\"" 
                    + string.Format("自动升级流程设计器时出现错误。错误原因：\n" + e.Error.Message.Replace("\"", "\\\""))
                    + "\");", true);
            }
            else if (e.UpdateAvailable)
            {
                HtmlPage.TryEval("ShowSilverlightError(\"流程设计器自动升级完成，下次启动将运行新版本的功能。\");", true);
            }
        }


    }
}
