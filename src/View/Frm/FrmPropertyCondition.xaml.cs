/*
 * Sends a JSON POST of controller, action and args to strUri plus "/action.ashx" without blocking
 * the UI thread. It then hands the response's Data to AfterResponseAction on the synchronization
 * context captured when sending. SendWebRequest opens the request stream, RequestCallBack writes
 * the body and starts the response, and OnResponse posts the response to the captured context,
 * where GetResponse parses it as GetData. Exceptions in either callback are posted to
 * GetResponseError, which shows the message through a page script and calls AfterResponseAction
 * with null. Callers set the properties before calling SendWebRequest.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VALRELIO.Workflow.Processes.Interface.WebRequestClass;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using VALRELIO.Workflow.Designer.Views;
using VALRELIO.Workflow.Designer.Presenters;
using VALRELIO.Workflow.Processes.Interface;
using System.Security.Cryptography;
using VALRELIO.Workflow.Chart;
using VALRELIO.Workflow.Designer.Control;
using VALRELIO.Workflow.Designer.Data;
using VALRELIO.Workflow.Biz.Processes.JsonDataType;
using System.Windows;
namespace VALRELIO.Workflow.Designer
{
    public class WebRequestClass
    {
        #region 带ajax提交
        /// <summary>
        /// Base address. "/action.ashx" is appended directly, so a trailing slash here produces a
        /// double slash.
        /// </summary>
        public string strUri { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public List<object> Args { get; set; }
        public Action<object> AfterResponseAction { get; set; }
        public VALRELIO.Workflow.Chart.IUIService UIService { get; set; }
        /// <summary>
        /// Captured on each send. SendWebRequest must run on the UI thread so that later callbacks
        /// can post back to it.
        /// </summary>
        SynchronizationContext _syncContext;
        public void SendWebRequest()
        {
            _syncContext = SynchronizationContext.Current;
            Uri uri = new Uri(strUri + "/action.ashx");
            HttpWebRequest req = WebRequest.Create(uri) as HttpWebRequest;
            req.Method = "POST";
            req.ContentType = "application/json";
            // The body is not written here; RequestCallBack writes it once the stream is available
            // on a background thread.
            req.BeginGetRequestStream(RequestCallBack, req);     // 异步请求 不拦截UI线程      
        }
        private void RequestCallBack(IAsyncResult asynchronousResult)     // 异步回调   用于设置之前请求输入    
        {
            try
            {
            HttpWebRequest realRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            realRequest.ContentType = "application/json";
            Stream steam = realRequest.EndGetRequestStream(asynchronousResult);

            PostData pd = new PostData();
            pd.controller = Controller;
            pd.action = Action;
            // A null or empty Args list is sent as a null args value. Otherwise JArray.FromObject
            // serializes each argument as an array element.
            if (Args == null || Args.Count == 0)
            {
                pd.args = null;
            }
            else
            {
                pd.args = JArray.FromObject(Args);
            }

            string strMessage = JsonConvert.SerializeObject(pd);

            // Disposing the writer closes the request stream, which must happen before
            // BeginGetResponse.
            using (StreamWriter write = new StreamWriter(steam))
            {
                write.Write(strMessage);
                write.Flush();
            }
            realRequest.BeginGetResponse(OnResponse, realRequest);    //  获取响应 接收返回数据       
            }
            catch (Exception ex)
            {
                // Failures while building or writing the body are reported on the captured
                // context.
                _syncContext.Post(GetResponseError, ex);
            }
        }
        private void OnResponse(IAsyncResult ar)                    //  将控件上的委托放到线程中   线程中更新UI         
        {
            try
            {
                HttpWebRequest realRequest = (HttpWebRequest)ar.AsyncState;
                WebResponse response = realRequest.EndGetResponse(ar);

                // Only the raw response is passed on; reading and parsing happen in GetResponse on
                // the captured context.
                _syncContext.Post(GetResponse, response);
            }
            catch (Exception ex)
            {
                _syncContext.Post(GetResponseError, ex);
            }
        }
        private void GetResponseError(object state)
        {
            Exception ex = state as Exception;
            // JsonConvert.ToString turns the message into a quoted, escaped JavaScript string
            // literal, so quotes in the message cannot break the script passed to
            // ShowSilverlightError.
            HtmlPage.TryEval("ShowSilverlightError(" + JsonConvert.ToString("提交服务出错：" + ex.Message) + ");");
            if (AfterResponseAction != null)
            {
                AfterResponseAction(null);//查看子页面调用方法
            }
        }
        private void GetResponse(object state)
        {
            object retData = null;

            // A non-HTTP response or a status other than OK skips parsing and leaves retData null.
            HttpWebResponse response = state as HttpWebResponse;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        StreamReader read = new StreamReader(responseStream);
                        string responseString = read.ReadToEnd();
                        try
                        {
                            GetData array = JsonConvert.DeserializeObject<GetData>(responseString);
                            // When IsSuccess is false, ResultDetailMsg is shown through UIService,
                            // with the progress indicator hidden, or through the page script when
                            // no UIService is set. retData stays null.
                            if (array.IsSuccess)
                            {
                                retData = array.Data;
                            }
                            else
                            {
                                if (this.UIService != null)
                                {

                                    UIService.ShowMessage(array.ResultDetailMsg);
                                    UIService.HideProgress(false);

                                }
                                else
                                {
                                    HtmlPage.TryEval("ShowSilverlightError(" + JsonConvert.ToString(array.ResultDetailMsg) + ");");
                                }
                            }
                        }
                        catch
                        {
                            // A reply that is not valid GetData JSON is shown with the raw
                            // response text appended.
                            if (this.UIService != null)
                            {
                                UIService.ShowMessage("获取服务端数据序列化失败，数据为：" + responseString);
                                UIService.HideProgress(false);
                            }
                            else
                            {
                                HtmlPage.TryEval("ShowSilverlightError(" + JsonConvert.ToString("获取服务端数据序列化失败，数据为：" + responseString) + ");");
                            }
                        }
                    }
                }
            }
            // Runs after every outcome in this method, with Data on success and null otherwise, so
            // callers must treat null as failure.
            if (AfterResponseAction != null)
            {
                AfterResponseAction(retData);//查看子页面调用方法
            }
        }
        #endregion
        /// <summary>
        /// Shape of the server reply. Only IsSuccess, Data and ResultDetailMsg are read here.
        /// </summary>
        public class GetData
        {
            public bool IsSuccess { get; set; }
            public string StatusCode { get; set; }
            public Object Data { get; set; }
            public string ResultMsg { get; set; }
            public string ResultDetailMsg { get; set; }
        }
        /// <summary>
        /// Request body. The lower-case property names become the JSON keys controller, action and
        /// args unchanged.
        /// </summary>
        public class PostData
        {
            public string controller { get; set; }
            public string action { get; set; }
            public JArray args { get; set; }
        }

    }

}
