/*
 * Gives the workflow designer callback-based access to server operations for metadata (entities,
 * properties, events, operations, pages, page states, business components), process versions,
 * templates, organisation trees and module and process lists. Each public method fills a new
 * WebRequestClass with the shared AppStatic.strWebRequestUrl, a controller name, an action name
 * and exactly one argument object. It then registers a private handler as the response action,
 * stores the caller's callback in a per-operation field, and sends. When the reply arrives, the
 * handler turns the raw object into the expected type and passes it to the stored callback if one
 * is set; most handlers parse through TryDeserializeObject, which reports failures through
 * ShowJsonConver and yields default values. Each operation keeps a single callback field, and some
 * sibling methods share one, so a handler always invokes whatever callback the most recent call of
 * that operation stored.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Designer
{
    //问题服务端传递参数复杂，考虑不调用silverlight序列化问题，采用服务器json格式传递
    public class AppStaticWebRequest
    {
        #region GetEntityByFullName
        /// <summary>
        /// Holds the callback of the latest GetEntityByFullName call until
        /// GetEntityByFullName_After reads it. The field is overwritten on every call, so it always
        /// refers to the most recent caller.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> GetEntityByFullName_AfterResponseAction;
        /// <summary>
        /// Asks the Metadata controller for one entity by its full name. The callback later
        /// receives the parsed SimpleEntity, or null when the reply is null or cannot be parsed.
        /// AppStatic.DocumentModel must be set before calling, because its UI is read here without
        /// a null check.
        /// </summary>
        public void GetEntityByFullName(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> AfterResponseAction, string strEntityName)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            // Controller and Action together select the server operation. Every entity, property,
            // event, operation, page and page-state lookup in this class goes to this same
            // Metadata controller and differs only in the action name and argument type.
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetEntityByFullName";

            // The server action receives one argument object. Its strEntityName carries the
            // caller's string exactly as given, null included, with no trimming or validation on
            // this side.
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEntityByFullNameArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEntityByFullNameArgs
                 {
                     strEntityName = strEntityName
                };

            // Every method in this class builds a fresh list holding just one argument object, so
            // a request never carries arguments from an earlier call.
            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetEntityByFullName_After;
            // The callback is stored before SendWebRequest runs. If the handler fires while
            // SendWebRequest is still executing, the field is therefore already set; storing it
            // after the send would let such a handler see the previous caller's callback or null.
            GetEntityByFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Response handler registered by GetEntityByFullName. It parses obj as a SimpleEntity
        /// through TryDeserializeObject and forwards the result unchanged.
        /// </summary>
        private void GetEntityByFullName_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>(obj);
            // With no stored callback the parsed result is simply dropped. By then, any parse
            // error has already been shown to the user by TryDeserializeObject.
            if (GetEntityByFullName_AfterResponseAction != null)
            {
                GetEntityByFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetEntityByFullName
        #region GetAllEntitysListNoPage

        /// <summary>
        /// Used only by GetAllEntitysListNoPage and its handler. The paged GetAllEntitysList
        /// overloads keep a separate field, so a no-page request and a paged request do not replace
        /// each other's callbacks.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetAllEntitysListNoPage_AfterResponseAction;
        /// <summary>
        /// Calls the same GetAllEntitysList server action as the paged overloads, but sends no name
        /// list and sets pageSize to 0. The callback then receives only the entity list taken out
        /// of the paged reply.
        /// </summary>
        public void GetAllEntitysListNoPage(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetAllEntitysList";

            // Only pageSize is set inside the pager arguments. Index, count flag, order key,
            // direction and keyword keep whatever defaults PagerSearchArgs has.
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllEntitysListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllEntitysListArgs
            {
                arrEntityName = null,
                PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageSize =0
                }
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetAllEntitysListNoPage_After;
            GetAllEntitysListNoPage_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Parses the reply as a PagerSimpleEntity, the same shape the paged GetAllEntitysList
        /// returns, and passes on only its ListSimpleEntity rather than the whole pager object.
        /// </summary>
        private void GetAllEntitysListNoPage_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity objPageList = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity>(obj);
            if (GetAllEntitysListNoPage_AfterResponseAction != null)
            {
                GetAllEntitysListNoPage_AfterResponseAction.Invoke(objPageList.ListSimpleEntity);
            }
        }
        #endregion GetAllEntitysListNoPage

        #region GetAllEntitysList

        /// <summary>
        /// Shared by both GetAllEntitysList overloads, which register the same handler. Whichever
        /// overload was called last receives the next reply.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> GetAllEntitysList_AfterResponseAction;
        /// <summary>
        /// Convenience overload that forwards all its values unchanged to the overload below,
        /// passing null for the entity-name list.
        /// </summary>
        public void GetAllEntitysList(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> AfterResponseAction, int pageIndex, int pageSize, bool needCount, string orderKey, bool isAsc, string searchKeyWord)
        {
            GetAllEntitysList(AfterResponseAction, null, pageIndex, pageSize, needCount, orderKey, isAsc, searchKeyWord);
        }
        /// <summary>
        /// Builds GetAllEntitysListArgs from an optional name list plus six paging and search
        /// values, each copied exactly as given. No range checks are applied, so a negative
        /// pageIndex or pageSize is sent to the server unchanged.
        /// </summary>
        public void GetAllEntitysList(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> AfterResponseAction,List<string> entityName, int pageIndex, int pageSize, bool needCount, string orderKey, bool isAsc, string searchKeyWord)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetAllEntitysList";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllEntitysListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllEntitysListArgs
            {
                arrEntityName = entityName,

                PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageIndex = pageIndex,
                    pageSize = pageSize,
                    needCount = needCount,
                    orderKey = orderKey,
                    isAsc = isAsc,
                    searchKeyWord = searchKeyWord,
                }
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetAllEntitysList_After;
            GetAllEntitysList_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Unlike GetAllEntitysListNoPage_After, this forwards the whole parsed pager object. The
        /// callback therefore sees the list together with any paging data the server fills in, or
        /// null when the reply is null or unparsable.
        /// </summary>
        private void GetAllEntitysList_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity objPageList = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity>(obj);
            if (GetAllEntitysList_AfterResponseAction != null)
            {
                GetAllEntitysList_AfterResponseAction.Invoke(objPageList);
            }
        }
        #endregion GetAllEntitysList

        #region GetPropertiesListByEntityFullName
        /// <summary>
        /// One field serves both GetPropertyByEntityFullName and GetPropertiesListByEntityFullName,
        /// and both register the same handler. Whichever of the two was called last receives the
        /// next properties reply.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetPropertiesListByEntityFullName_AfterResponseAction;

        /// <summary>
        /// Single-entity form: sends one full name and an optional property name to the
        /// GetPropertyByEntityFullName action. Its reply is still read as a list of SimpleEntity,
        /// the same type the multi-entity form gets.
        /// </summary>
        public void GetPropertyByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, string strEntityFullName, string strPropertyName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetPropertyByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPropertyByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPropertyByEntityFullNameArgs
            {
                strEntityName = strEntityFullName,
                strPropertyName = strPropertyName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetPropertiesListByEntityFullName_After;
            GetPropertiesListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Multi-entity form: sends the list of full names as arrFullName to the
        /// GetPropertiesListByEntityFullName action. The reply type and the callback field are the
        /// same as for the single-entity form.
        /// </summary>
        public void GetPropertiesListByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, List<string> entityFullName, string strPropertyName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetPropertiesListByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPropertiesListByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPropertiesListByEntityFullNameArgs
            {
                arrFullName = entityFullName,
                strPropertyName = strPropertyName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetPropertiesListByEntityFullName_After;
            GetPropertiesListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Parses the reply as List&lt;SimpleEntity&gt; and forwards it in the order the server
        /// sent. The events handler below, by contrast, reverses its list.
        /// </summary>
        private void GetPropertiesListByEntityFullName_After(object obj)
        {
            List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> result = TryDeserializeObject<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>>(obj);
            if (GetPropertiesListByEntityFullName_AfterResponseAction != null)
            {
                GetPropertiesListByEntityFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetPropertiesListByEntityFullName

        #region GetEventsListByEntityFullName

        /// <summary>
        /// Shared by GetEventByEntityFullName and GetEventsListByEntityFullName. Both register
        /// GetEventsListByEntityFullName_After, so both deliver their events in reversed order.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetEventsListByEntityFullName_AfterResponseAction;

        /// <summary>
        /// Single-entity event lookup with an optional event name. Apart from its action name and
        /// argument type, it is built exactly like GetPropertyByEntityFullName.
        /// </summary>
        public void GetEventByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, string strEntityFullName, string strEventName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetEventByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEventByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEventByEntityFullNameArgs
            {
                strEntityName = strEntityFullName,
                strEventName = strEventName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetEventsListByEntityFullName_After;
            GetEventsListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// List form of the event lookup. It sends the full-name list as arrFullName together with
        /// the optional event name.
        /// </summary>
        public void GetEventsListByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, List<string> entityFullName, string strEventName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetEventsListByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEventsListByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetEventsListByEntityFullNameArgs
            {
                arrFullName = entityFullName,
                strEventName = strEventName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetEventsListByEntityFullName_After;
            GetEventsListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Events are the only plain list in this class that is reordered before the callback sees
        /// it.
        /// </summary>
        private void GetEventsListByEntityFullName_After(object obj)
        {
            List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> result = TryDeserializeObject<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>>(obj);
            // The null check keeps a null reply or a failed parse from throwing here. In that case
            // the callback receives null instead of a list.
            if (result != null)
            {
                // List<T>.Reverse works in place, so the callback gets the same list object with
                // its elements in opposite order. For example, a server order of A, B, C arrives
                // as C, B, A.
                result.Reverse();
            }
            if (GetEventsListByEntityFullName_AfterResponseAction != null)
            {
                GetEventsListByEntityFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetEventsListByEntityFullName
        #region GetOperationsListByEntityFullName
        /// <summary>
        /// Shared by both GetOperationsListByEntityFullName overloads, which register the same
        /// handler.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetOperationsListByEntityFullName_AfterResponseAction;
        /// <summary>
        /// Despite its name, this string overload sends a single full name to the
        /// GetOperationByEntityFullName action, while the List&lt;string&gt; overload below uses
        /// GetOperationsListByEntityFullName. C# chooses between them by the type of the second
        /// argument, so a bare null literal there does not compile because both overloads fit.
        /// </summary>
        public void GetOperationsListByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, string strEntityFullName, string strOperationName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetOperationByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetOperationByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetOperationByEntityFullNameArgs
            {
                strEntityName = strEntityFullName,
                strOperationName = strOperationName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetOperationsListByEntityFullName_After;
            GetOperationsListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Sends the whole list of full names as arrFullName along with the optional operation
        /// name.
        /// </summary>
        public void GetOperationsListByEntityFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, List<string> entityFullName, string strOperationName = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetOperationsListByEntityFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetOperationsListByEntityFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetOperationsListByEntityFullNameArgs
            {
                arrFullName = entityFullName,
                strOperationName = strOperationName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetOperationsListByEntityFullName_After;
            GetOperationsListByEntityFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed operation list in server order, or null when the reply is null or
        /// cannot be parsed.
        /// </summary>
        private void GetOperationsListByEntityFullName_After(object obj)
        {
            List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> result = TryDeserializeObject<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>>(obj);
            if (GetOperationsListByEntityFullName_AfterResponseAction != null)
            {
                GetOperationsListByEntityFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetOperationsListByEntityFullName

        #region GetPageByFullName
        /// <summary>
        /// Holds the callback of the latest GetPageByFullName call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> GetPageByFullName_AfterResponseAction;
        /// <summary>
        /// Looks up one page by full name through the Metadata controller. The reply is read as a
        /// single SimpleEntity, the same type used for entities.
        /// </summary>
        public void GetPageByFullName(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> AfterResponseAction, string strPageName)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetPageByFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageByFullNameArgs samArgs = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageByFullNameArgs
            {
                strPageName = strPageName
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(samArgs);
            sendMessage.AfterResponseAction = GetPageByFullName_After;
            GetPageByFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Passes the parsed SimpleEntity to the callback unchanged, or null on an empty or
        /// unparsable reply.
        /// </summary>
        private void GetPageByFullName_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>(obj);
            if (GetPageByFullName_AfterResponseAction != null)
            {
                GetPageByFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetPageByFullName
        #region GetAllPageListNoPage

        /// <summary>
        /// Used only by GetAllPageListNoPage, separate from the paged GetAllPageList field.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetAllPageListNoPage_AfterResponseAction;
        /// <summary>
        /// Page counterpart of GetAllEntitysListNoPage: it calls the GetAllPageList action and
        /// delivers only the list inside the paged reply.
        /// </summary>
        public void GetAllPageListNoPage(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetAllPageList";

            // Same shape as the entity no-page request: a null name list, with pageSize 0 as the
            // only pager value set.
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllPageListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllPageListArgs
            {
                arrPageName = null,
                PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageSize = 0
                }
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetAllPageListNoPage_After;
            GetAllPageListNoPage_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Unwraps ListSimpleEntity from the parsed PagerSimpleEntity before calling back.
        /// </summary>
        private void GetAllPageListNoPage_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity objPageList = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity>(obj);
            if (GetAllPageListNoPage_AfterResponseAction != null)
            {
                GetAllPageListNoPage_AfterResponseAction.Invoke(objPageList.ListSimpleEntity);
            }
        }
        #endregion GetAllPageListNoPage

        #region GetAllPageList

        /// <summary>
        /// Shared by both GetAllPageList overloads.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> GetAllPageList_AfterResponseAction;
        /// <summary>
        /// Forwards everything unchanged to the full overload below, with null for the page-name
        /// list.
        /// </summary>
        public void GetAllPageList(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> AfterResponseAction, int pageIndex, int pageSize, bool needCount, string orderKey, bool isAsc, string searchKeyWord)
        {
            GetAllPageList(AfterResponseAction, null, pageIndex, pageSize, needCount, orderKey, isAsc, searchKeyWord);
        }
        /// <summary>
        /// Page counterpart of the full GetAllEntitysList overload. It copies the name list and the
        /// six paging and search values into GetAllPageListArgs without checks.
        /// </summary>
        public void GetAllPageList(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity> AfterResponseAction, List<string> pageName, int pageIndex, int pageSize, bool needCount, string orderKey, bool isAsc, string searchKeyWord)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetAllPageList";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllPageListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetAllPageListArgs
            {
                arrPageName = pageName,
                PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageIndex = pageIndex,
                    pageSize = pageSize,
                    needCount = needCount,
                    orderKey = orderKey,
                    isAsc = isAsc,
                    searchKeyWord = searchKeyWord,
                }
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetAllPageList_After;
            GetAllPageList_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the whole parsed pager object, so callers can read paging data alongside the
        /// pages.
        /// </summary>
        private void GetAllPageList_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity objPageList = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSimpleEntity>(obj);
            if (GetAllPageList_AfterResponseAction != null)
            {
                GetAllPageList_AfterResponseAction.Invoke(objPageList);
            }
        }
        #endregion GetAllPageList
        #region GetPageStateListByPageFullName
        /// <summary>
        /// One field for both page-state methods, which register the same handler. The most recent
        /// of the two calls receives the next reply.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> GetPageStateListByPageFullName_AfterResponseAction;
        /// <summary>
        /// Single-page form: sends one page full name and an optional state name to the
        /// GetPageStateByPageFullName action.
        /// </summary>
        public void GetPageStateByPageFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, string strPageFullName, string strPageState = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetPageStateByPageFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageStateByPageFullNameArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageStateByPageFullNameArgs
            {
                strPageName = strPageFullName,
                strPageState = strPageState
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetPageStateListByPageFullName_After;
            GetPageStateListByPageFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// List form: sends the page full names as arrFullName to the
        /// GetPageStateListByPageFullName action, with the same optional state name.
        /// </summary>
        public void GetPageStateListByPageFullName(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>> AfterResponseAction, List<string> pageFullName, string strPageState = "")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetPageStateListByPageFullName";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageStateListByPageFullNameArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetPageStateListByPageFullNameArgs
            {
                arrFullName = pageFullName,
                strPageState = strPageState
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetPageStateListByPageFullName_After;
            GetPageStateListByPageFullName_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed list of SimpleEntity in server order.
        /// </summary>
        private void GetPageStateListByPageFullName_After(object obj)
        {
            List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity> result = TryDeserializeObject<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.SimpleEntity>>(obj);
            if (GetPageStateListByPageFullName_AfterResponseAction != null)
            {
                GetPageStateListByPageFullName_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetPageStateListByPageFullName

        //获取包括当前处理的所有实体和页面
        #region GetBizComponent
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent> GetBizComponent_AfterResponseAction;

        /// <summary>
        /// Requests the business component for the current module, taking the module code from
        /// AppStatic.ModuleFullCode rather than from a parameter. This request is given no UI
        /// service, so it does not read AppStatic.DocumentModel and can run before a document model
        /// exists.
        /// </summary>
        public void GetBizComponent(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent> AfterResponseAction)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Metadata";
            sendMessage.Action = "GetBizComponent";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetBizComponentArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.GetBizComponentArgs
            {
                  fullCode = AppStatic.ModuleFullCode
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetBizComponent_After;
            GetBizComponent_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Parses a BizComponent and forwards it. A null result skips the event reordering and
        /// reaches the callback as null.
        /// </summary>
        private void GetBizComponent_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.BizComponent>(obj);

            // Both checks are needed: the reply may be null, or it may parse while carrying no
            // event collection.
            if (result != null && result.EntityEvents != null)
            {
                result.EntityEvents.Reverse();//将事件颠倒顺序最新的在最后
            }
            if (GetBizComponent_AfterResponseAction != null)
            {
                GetBizComponent_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetBizComponent
        #region GetPriorProcessCode
        /// <summary>
        /// Holds the callback of the latest GetPriorProcessCode call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.PriorProcessResult> GetPriorProcessCode_AfterResponseAction;
        /// <summary>
        /// Sends processCode to the ProcessVersion controller's GetPriorProcessCode action and
        /// hands back the parsed PriorProcessResult. Like GetBizComponent, it sets no UI service.
        /// </summary>
        public void GetPriorProcessCode(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.PriorProcessResult> AfterResponseAction, string processCode)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.ProcessVersion";
            sendMessage.Action = "GetPriorProcessCode";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetPriorProcessCodeArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetPriorProcessCodeArgs();
            args.processCode = processCode;

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetPriorProcessCode_After;
            GetPriorProcessCode_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        private void GetPriorProcessCode_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.PriorProcessResult ret = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.PriorProcessResult>(obj);
            if (GetPriorProcessCode_AfterResponseAction != null)
            {
                GetPriorProcessCode_AfterResponseAction.Invoke(ret);
            }
        }
        #endregion GetPriorProcessCode

        #region SaveDiagramToDataBase

        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.ProcessVersionSaveResult> SaveDiagramToDataBase_AfterResponseAction;

        /// <summary>
        /// Saves a process diagram through the ProcessVersion controller's Save action. The caller
        /// supplies code, version, definition, diagram, the image string, the name arrays, the
        /// description and the organisation arrays. Process id, version id, process type, module
        /// code and kind are read from AppStatic at call time, so those must be current before
        /// saving.
        /// </summary>
        public void SaveDiagramToDataBase(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.ProcessVersionSaveResult> AfterResponseAction, string processCode, int processVer, string define, string diagram, string strPngs, string[] processNameLang, string[] processName, string description, string[] orgIDs, string[] orgNames, string[] orgScripts)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.ProcessVersion";
            sendMessage.Action = "Save";

            // The organisation arrays are renamed on the way: orgIDs is sent as orgFIDs and
            // orgNames as orgFNames. All three organisation arrays are passed as given, with no
            // check that their lengths agree.
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.SaveArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.SaveArgs
                 {
                     define = define,
                     diagram = diagram,
                     strPngs = strPngs,
                     processId = AppStatic.ProcessID,
                     versionId = AppStatic.VersionID,
                     processType = AppStatic.ProcessType,
                     processCode = processCode,
                     processVer = processVer,
                     processNameLang = processNameLang,
                     processName = processName,
                     description = description,
                     orgFIDs = orgIDs,
                     orgFNames = orgNames,
                     orgScripts = orgScripts,
                     moduleFullCode=AppStatic.ModuleFullCode,
                     kind=AppStatic.BizKind
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = SaveDiagramToDataBase_After;
            SaveDiagramToDataBase_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed ProcessVersionSaveResult, or null when the reply is null or cannot
        /// be parsed.
        /// </summary>
        private void SaveDiagramToDataBase_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.ProcessVersionSaveResult saveResult = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.ProcessVersionSaveResult>(obj);
            if (SaveDiagramToDataBase_AfterResponseAction != null)
            {
                SaveDiagramToDataBase_AfterResponseAction.Invoke(saveResult);
            }
        }
        #endregion

        #region GetProcessXmlById

        /// <summary>
        /// Holds the callback of the latest GetProcessXmlById call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeResult> GetProcessXmlById_AfterResponseAction;

        /// <summary>
        /// Takes no request values from the caller. Version id, process code and version, and the
        /// two flags asking for a new code and a new version are all read from AppStatic when the
        /// method runs. It calls the GetProcessXmlAndNextCode action.
        /// </summary>
        public void GetProcessXmlById(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeResult> AfterResponseAction)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            // Of the methods that pass a UI service, only this one and GetTemplateById check
            // DocumentModel first. This lets them run before a document model exists, in which
            // case the request goes out without a UI service.
            if (AppStatic.DocumentModel != null)
            {
                sendMessage.UIService = AppStatic.DocumentModel.UI;
            }
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.ProcessVersion";
            sendMessage.Action = "GetProcessXmlAndNextCode";
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeArgs
                 {
                     id = AppStatic.VersionID,
                     processCode = AppStatic.ProcessCode,
                     processVer = AppStatic.ProcessVer,
                     needNextProcessCode = AppStatic.NeedGetNewProcessCode,
                     needNextProcessVer = AppStatic.NeedGetNewProcessVersion,
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetProcessXmlById_After;
            GetProcessXmlById_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed GetProcessXmlAndNextCodeResult unchanged.
        /// </summary>
        private void GetProcessXmlById_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeResult result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessVersionObject.GetProcessXmlAndNextCodeResult>(obj);
            if (GetProcessXmlById_AfterResponseAction != null)
            {
                GetProcessXmlById_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetProcessXmlById
        #region SaveTemplateDiagramDefine

        /// <summary>
        /// Receives a long taken directly from the reply, with 0 standing in for a null reply.
        /// </summary>
        private Action<long> SaveTemplate_AfterResponseAction;

        /// <summary>
        /// Saves a template through the Template controller's Save action. When bSaveOther is true
        /// the id is sent as 0; otherwise AppStatic.TemplateID is sent, so a TemplateID of 42 goes
        /// out as 42 unless bSaveOther is set. objArgs travels in the args field, and the module
        /// code comes from AppStatic.ModuleFullCode.
        /// </summary>
        public void SaveTemplate(Action<long> AfterResponseAction, bool bSaveOther, string name, string kind, string activityType, string content, string objArgs, string description)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "Save";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.SaveArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.SaveArgs
                 {
                     templateID = bSaveOther ? 0 : AppStatic.TemplateID,
                     name = name,
                     kind = kind,
                     activityType = activityType,
                     content = content,
                     args = objArgs,
                     description=description,
                     moduleFullCode=AppStatic.ModuleFullCode
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = SaveTemplate_After;
            SaveTemplate_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Does not use TryDeserializeObject. The reply is unboxed directly, so it must be a boxed
        /// long; a boxed int or a string would throw InvalidCastException in this handler.
        /// </summary>
        private void SaveTemplate_After(object obj)
        {
            if (SaveTemplate_AfterResponseAction != null)
            {
                SaveTemplate_AfterResponseAction.Invoke(obj == null ? 0 : ((long)obj));
            }
        }
        #endregion SaveTemplateDiagramDefine
        #region GetTemplateById

        /// <summary>
        /// Holds the callback of the latest GetTemplateById call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult> GetTemplateById_AfterResponseAction;

        /// <summary>
        /// templateID defaults to -1, and any value of 0 or less falls back to
        /// AppStatic.TemplateID. For example, -1 or 0 sends AppStatic.TemplateID, while 7 sends 7.
        /// </summary>
        public void GetTemplateById(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult> AfterResponseAction, long templateID = -1)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            // Same DocumentModel guard as in GetProcessXmlById, so this lookup can also run
            // without a document model.
            if (AppStatic.DocumentModel != null)
            {
                sendMessage.UIService = AppStatic.DocumentModel.UI;
            }
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "GetTemplateById";
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplateByIdArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplateByIdArgs
                 {
                     templateID = templateID > 0 ? templateID : AppStatic.TemplateID
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetTemplateById_After;
            GetTemplateById_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed TemplateResult, or null when the reply is null or cannot be parsed.
        /// </summary>
        private void GetTemplateById_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult>(obj);
            if (GetTemplateById_AfterResponseAction != null)
            {
                GetTemplateById_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetTemplateById
        #region GetTemplateList

        /// <summary>
        /// Set only by GetTemplateList. GetTemplatePageList keeps its own field even though both
        /// methods call the same server action.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult>> GetTemplateList_AfterResponseAction;

        /// <summary>
        /// Fetches templates for a module and kind using fixed pager values, ordered by ID
        /// ascending with no search keyword. parentName defaults to null, and no UI service is
        /// attached to the request.
        /// </summary>
        public void GetTemplateList(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult>> AfterResponseAction, string moduleFullCode, string kind, bool bGetContent,string parentName=null)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "GetTemplatePageList";
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplatePageListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplatePageListArgs
            {
                moduleFullCode=moduleFullCode,
                kind = kind,
                bGetContent=bGetContent,
                parentName = parentName,
                    PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs
                    {
                        pageIndex = 0,
                        pageSize = 0,
                        needCount = false,
                        orderKey = "ID",
                        isAsc = true,
                        searchKeyWord = null
                    }
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetTemplateList_After;
            GetTemplateList_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Passes on only TemplateList from the parsed PagerTemplate, so the callback never sees
        /// the pager's other data.
        /// </summary>
        private void GetTemplateList_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerTemplate result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerTemplate>(obj);
            if (GetTemplateList_AfterResponseAction != null)
            {
                GetTemplateList_AfterResponseAction.Invoke(result.TemplateList);
            }
        }

        /// <summary>
        /// Holds the callback of the latest GetTemplatePageList call.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult>> GetTemplatePageList_AfterResponseAction;

        /// <summary>
        /// Paged form of the template query. The caller supplies paging, ordering and search values
        /// plus an optional parentName. It calls the same GetTemplatePageList action as
        /// GetTemplateList and likewise attaches no UI service.
        /// </summary>
        public void GetTemplatePageList(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.TemplateResult>> AfterResponseAction,string moduleFullCode, string kind, bool bGetContent,int pageIndex,int pageSize, bool needCount, string orderKey,bool isAsc,string searchKeyWord,string parentName = null)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "GetTemplatePageList";
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplatePageListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplatePageListArgs
            {
                moduleFullCode=moduleFullCode,
                    kind = kind,
                    bGetContent = bGetContent,
                    parentName = parentName,
                    PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageIndex = pageIndex,
                    pageSize = pageSize,
                    needCount = needCount,
                    orderKey = orderKey,
                    isAsc = isAsc,
                    searchKeyWord = searchKeyWord,
                }

            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetTemplatePageList_After;
            GetTemplatePageList_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Unwraps TemplateList from the parsed PagerTemplate before calling back.
        /// </summary>
        private void GetTemplatePageList_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerTemplate result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerTemplate>(obj);
            if (GetTemplatePageList_AfterResponseAction != null)
            {
                // When the reply is null or cannot be parsed, the callback receives null instead
                // of a list.
                GetTemplatePageList_AfterResponseAction.Invoke(result == null ? null : result.TemplateList);
            }
        }
        #endregion GetTemplateList
        #region Org

        #region Org GetOrgKinds

        /// <summary>
        /// Holds the callback of the latest GetOrgKinds call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> GetOrgKinds_AfterResponseAction;

        /// <summary>
        /// Requests the available organisation tree kinds from the Orgs.Tree controller's
        /// GetTreeKinds action. The argument object is sent with no values set.
        /// </summary>
        public void GetOrgKinds(Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> AfterResponseAction)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Orgs.Tree";
            sendMessage.Action = "GetTreeKinds";

            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.GetTreeKindsArgs args = new VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.GetTreeKindsArgs
            {
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetOrgKinds_After;
            GetOrgKinds_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Replies are parsed as an OrgResult array, the same type GetOrgChildren and FindOrg
        /// deliver.
        /// </summary>
        private void GetOrgKinds_After(object obj)
        {
            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[] result = TryDeserializeObject<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]>(obj);
            if (GetOrgKinds_AfterResponseAction != null)
            {
                GetOrgKinds_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetOrgKinds

        #region Org GetOrgChildren

        /// <summary>
        /// Holds the callback of the latest GetOrgChildren call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> GetOrgChildren_AfterResponseAction;

        /// <summary>
        /// Asks the GetChildren action for the entries under id within the tree of kind treeKind.
        /// Both strings are sent as given.
        /// </summary>
        public void GetOrgChildren(Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> AfterResponseAction, string id, string treeKind)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Orgs.Tree";
            sendMessage.Action = "GetChildren";

            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.GetChildrenArgs args = new VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.GetChildrenArgs
                 {
                     id = id,
                     treeKind = treeKind
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetOrgChildren_After;
            GetOrgChildren_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed OrgResult array, or null on a null or unparsable reply.
        /// </summary>
        private void GetOrgChildren_After(object obj)
        {
            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[] result = TryDeserializeObject<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]>(obj);
            if (GetOrgChildren_AfterResponseAction != null)
            {
                GetOrgChildren_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetOrgChildren

        #region Org FindOrg

        /// <summary>
        /// Holds the callback of the latest FindOrg call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> FindOrg_AfterResponseAction;

        /// <summary>
        /// Sends the filter text and tree kind to the Orgs.Tree Find action.
        /// </summary>
        public void FindOrg(Action<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]> AfterResponseAction, string filter, string treeKind)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Orgs.Tree";
            sendMessage.Action = "Find";

            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.FindArgs args = new VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.FindArgs
                 {
                     filter = filter,
                     treeKind = treeKind,
                     ranges = ""
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = FindOrg_After;
            FindOrg_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed OrgResult array unchanged.
        /// </summary>
        private void FindOrg_After(object obj)
        {
            VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[] result = TryDeserializeObject<VALRELIO.Workflow.Biz.Orgs.JsonDataType.TreeObject.OrgResult[]>(obj);
            if (FindOrg_AfterResponseAction != null)
            {
                FindOrg_AfterResponseAction.Invoke(result);
            }
        }
        #endregion FindOrg

        #endregion

        #region GetTemplateGridPageList

        /// <summary>
        /// Holds the callback of the latest GetTemplateGridPageList call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerGridTemplate> GetTemplateGridPageList_AfterResponseAction;

        /// <summary>
        /// Queries the Template controller's GetTemplateGridPageList action with a module code, the
        /// containChild flag, a kind and full paging values. The callback gets the whole
        /// PagerGridTemplate, not just its list.
        /// </summary>
        public void GetTemplateGridPageList(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerGridTemplate> AfterResponseAction, string moduleFullCode,bool containChild,string kind, int pageIndex, int pageSize, bool needCount, string orderKey, bool isAsc, string searchKeyWord)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "GetTemplateGridPageList";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplateGridPageListArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.GetTemplateGridPageListArgs
            {
                moduleFullCode=moduleFullCode,
                containChild=containChild,
                kind=kind,
                PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                {
                    pageIndex = pageIndex,
                    pageSize = pageSize,
                    needCount = needCount,
                    orderKey = orderKey,
                    isAsc = isAsc,
                    searchKeyWord = searchKeyWord,
                }
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetTemplateGridPageList_After;
            GetTemplateGridPageList_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        /// <summary>
        /// Forwards the parsed PagerGridTemplate, or null when parsing fails.
        /// </summary>
        private void GetTemplateGridPageList_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerGridTemplate result = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.PagerGridTemplate>(obj);
            if (GetTemplateGridPageList_AfterResponseAction != null)
            {
                GetTemplateGridPageList_AfterResponseAction.Invoke(result);
            }
        }
        #endregion GetTemplateGridPageList

        #region DeleteTemplateFile
        /// <summary>
        /// Holds the callback of the latest DeleteTemplateFile call.
        /// </summary>
        private Action<bool> DeleteTemplateFile_AfterResponseAction;
        /// <summary>
        /// Deletes a template by id through the Template controller's Delete action. The id is sent
        /// as given, with no check against AppStatic.TemplateID.
        /// </summary>
        public void DeleteTemplateFile(Action<bool> AfterResponseAction, long id)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Template";
            sendMessage.Action = "Delete";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.DeleteArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject.DeleteArgs { templateID = id };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = DeleteTemplateFile_After;
            DeleteTemplateFile_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        private void DeleteTemplateFile_After(object obj)
        {
            if (DeleteTemplateFile_AfterResponseAction != null)
            {
                // The reply is unboxed straight to bool, so it must be a boxed bool; any other
                // type throws InvalidCastException. A null reply becomes false.
                DeleteTemplateFile_AfterResponseAction.Invoke(obj == null ? false : ((bool)obj));
            }
        }
        #endregion DeleteTemplateFile

        #region QueryModuleTreeByParentFullCode
        /// <summary>
        /// Holds the callback of the latest QueryModuleTreeByParentFullCode call.
        /// </summary>
        private Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.ModuleTreeResult>> QueryModuleTreeByParentFullCode_AfterResponseAction;
        /// <summary>
        /// Requests module tree entries for fullCode from the Process controller's QueryModuleTree
        /// action.
        /// </summary>
        public void QueryModuleTreeByParentFullCode(Action<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.ModuleTreeResult>> AfterResponseAction, string fullCode)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Process";
            sendMessage.Action = "QueryModuleTree";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.QueryModuleTreeArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.QueryModuleTreeArgs
                 {
                     fullCode = fullCode,
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = QueryModuleTreeByParentFullCode_After;
            QueryModuleTreeByParentFullCode_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();

        }
        /// <summary>
        /// Forwards the parsed list of ModuleTreeResult, or null when parsing fails.
        /// </summary>
        private void QueryModuleTreeByParentFullCode_After(object obj)
        {
            List<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.ModuleTreeResult> objModuleTree = TryDeserializeObject<List<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.ModuleTreeResult>>(obj);
            if (QueryModuleTreeByParentFullCode_AfterResponseAction != null)
            {
                QueryModuleTreeByParentFullCode_AfterResponseAction.Invoke(objModuleTree);
            }
        }

        #endregion QueryModuleTreeByParentFullCode
        #region QueryProcessListByModuleTree
        /// <summary>
        /// Holds the callback of the latest QueryProcessListByModuleTree call.
        /// </summary>
        private Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.PagerProcess> QueryProcessListByModuleTree_AfterResponseAction;

        /// <summary>
        /// Pages through the processes of one module using the Process controller's QuerySimple
        /// action. orderKey, searchKeyWord and searchStatus default to empty strings and isAsc
        /// defaults to false. searchStatus is sent beside PagerSearch rather than inside it.
        /// </summary>
        public void QueryProcessListByModuleTree(Action<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.PagerProcess> AfterResponseAction, string moduleFullCode, int pageIndex, int pageSize, bool needCount, string orderKey = "", bool isAsc = false, string searchKeyWord = "",string searchStatus="")
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Process";
            sendMessage.Action = "QuerySimple";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.QueryArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.QueryArgs
                 {
                     moduleFullCode = moduleFullCode,
                     PagerSearch = new VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject.PagerSearchArgs()
                    {
                        pageIndex = pageIndex,
                        pageSize = pageSize,
                        needCount = needCount,
                        orderKey = orderKey,
                        isAsc = isAsc,
                        searchKeyWord = searchKeyWord,
                    },
                    searchStatus=searchStatus
                };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = QueryProcessListByModuleTree_After;
            QueryProcessListByModuleTree_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }

        /// <summary>
        /// Forwards the parsed PagerProcess to the callback, or null when parsing fails.
        /// </summary>
        private void QueryProcessListByModuleTree_After(object obj)
        {
            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.PagerProcess objModuleTree = TryDeserializeObject<VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.PagerProcess>(obj);
            if (QueryProcessListByModuleTree_AfterResponseAction != null)
            {
                QueryProcessListByModuleTree_AfterResponseAction.Invoke(objModuleTree);
            }
        }
        #endregion QueryProcessListByModuleTree
        #region GetProcessNameById
        /// <summary>
        /// Holds the callback of the latest GetProcessNameById call.
        /// </summary>
        private Action<string> GetProcessNameById_AfterResponseAction;
        /// <summary>
        /// Asks the Process controller for a process name, sending both the numeric id and the
        /// process code.
        /// </summary>
        public void GetProcessNameById(Action<string> AfterResponseAction, long id, string processCode)
        {
            WebRequestClass sendMessage = new WebRequestClass();
            sendMessage.UIService = AppStatic.DocumentModel.UI;
            sendMessage.strUri = AppStatic.strWebRequestUrl;
            sendMessage.Controller = "VALRELIO.Workflow.Processes.Process";
            sendMessage.Action = "GetProcessNameById";

            VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.GetProcessNameByIdArgs args = new VALRELIO.Workflow.Biz.Processes.JsonDataType.ProcessObject.GetProcessNameByIdArgs
            {
                ProcessID=id,
                ProcessCode=processCode
            };

            sendMessage.Args = new List<object>(); sendMessage.Args.Add(args);
            sendMessage.AfterResponseAction = GetProcessNameById_After;
            GetProcessNameById_AfterResponseAction = AfterResponseAction;
            sendMessage.SendWebRequest();
        }
        private void GetProcessNameById_After(object obj)
        {
            if (GetProcessNameById_AfterResponseAction != null)
            {
                // No JSON parsing happens here: the reply's ToString() is the name. A reply that
                // is itself JSON text therefore reaches the callback as raw text, and a null reply
                // stays null.
                GetProcessNameById_AfterResponseAction.Invoke(obj == null ? null : (obj.ToString()));
            }
        }

        #endregion

        #region Common

        /// <summary>
        /// Reports a failed parse together with the raw reply text. When a document model and its
        /// UI both exist, it shows an error message box and then hides the progress display.
        /// Otherwise it falls back to running a script in the hosting page.
        /// </summary>
        void ShowJsonConver(string retGet)
        {
            if (AppStatic.DocumentModel != null && AppStatic.DocumentModel.UI != null)
            {
                AppStatic.DocumentModel.UI.ShowMessage("获取服务端数据序列化失败，数据为：" + retGet, null, true, null, Chart.MessageBoxIcon.Error, null, 800, 500);
                // Called after the message, so any progress display still showing for the request
                // is cleared once the error is reported.
                AppStatic.DocumentModel.UI.HideProgress(false, null);
            }
            else
            {
                // Double quotes in the raw text are escaped as \" so the text stays inside the
                // script's string literal. For example, {"id":1} is embedded as {\"id\":1}.
                Chart.HtmlPage.TryEval("ShowSilverlightError(\"获取服务端数据序列化失败，数据为：" + retGet.Replace("\"", "\\\"") + "\");", true);
            }
        }
        /// <summary>
        /// Central parser used by most handlers. A null reply gives default(T) at once; otherwise
        /// obj.ToString() is parsed with Json.NET's JsonConvert.DeserializeObject&lt;T&gt;. Any
        /// exception is caught and reported through ShowJsonConver with the raw text, and
        /// default(T) is returned, which is null for the list and array types used here.
        /// </summary>
        private T TryDeserializeObject<T>(object obj)
        {
            // Checking null first keeps both obj.ToString() calls below safe, including the one in
            // the catch block, which the try does not protect.
            if (obj == null) return default(T);
            // The bare catch handles every exception type, so a parse error never reaches a
            // handler or caller as an exception, only as a default value plus an on-screen
            // message.
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(obj.ToString());
            }
            catch
            {
                ShowJsonConver(obj.ToString());
            }
            // Reached only after a caught failure, once the message has been shown.
            return default(T);
        }
        #endregion Common
    }
}
