/*
 * Declares plain data-holder classes, grouped in nested namespaces by area: metadata lookups,
 * processes, process organisation, process versions and activity templates. No class here has
 * logic beyond storing property values, and BizComponent's constructor is empty. So every string,
 * list and nested object stays null, and every number or flag stays zero or false, until a caller
 * sets it. Several request classes embed MetadataObject.PagerSearchArgs for paging. Paged result
 * wrappers pair a list with MetadataObject.PagerResultArgs. Simple names such as QueryArgs,
 * SaveArgs and DeleteArgs recur in different namespaces, so outside references must be
 * namespace-qualified or aliased.
 */
using System;
using System.Collections.Generic;

namespace VALRELIO.Workflow.Biz.Processes.JsonDataType
{
    /// <summary>
    /// Json 返回数据的对象：用于元数据
    /// </summary>
    namespace MetadataObject
    {

        /// <summary>
        /// Paging and sorting request shared by argument classes in several namespaces through the
        /// MetadataObject.PagerSearchArgs reference. The class checks none of its values, so a zero
        /// or negative pageIndex or pageSize is stored unchanged.
        /// </summary>
        public class PagerSearchArgs
        {
            public int pageIndex { get; set; }
            public int pageSize { get; set; }
            public bool needCount { get; set; }
            /// <summary>
            /// orderKey and searchKeyWord default to null when not set, and isAsc and needCount
            /// default to false.
            /// </summary>
            public string orderKey { get; set; }
            public bool isAsc { get; set; }
            public string searchKeyWord { get; set; }
        }
         
        /// <summary>
        /// Paging state carried by PagerSimpleEntity, PagerProcess, PagerGridTemplate and
        /// PagerTemplate. It uses PascalCase names where PagerSearchArgs uses camelCase, and it
        /// adds PageCount and TotalCount. The two types share no conversion, so values are copied
        /// member by member. Nothing here keeps PageCount consistent with TotalCount and PageSize.
        /// </summary>
        public class PagerResultArgs
        {
            public string OrderKey { get; set; }
            public bool IsAsc { get; set; }
            public int PageSize { get; set; }
            public int PageIndex { get; set; }
            public int PageCount { get; set; }
            public int TotalCount { get; set; }
        }
         
        public class GetEntityByFullNameArgs
        {
            public string strEntityName { get; set; }
        }
         
        /// <summary>
        /// Takes a list of entity names plus paging, while GetEntityByFullNameArgs above takes one
        /// name; either member may be null when unset.
        /// </summary>
        public class GetAllEntitysListArgs
        {
            public List<string> arrEntityName { get; set; }
            public PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// Properties, events and operations each get a pair of argument classes with one pattern.
        /// The single form takes one entity name in strEntityName plus one member name. The list
        /// form takes several names in arrFullName plus one shared member-name string.
        /// </summary>
        public class GetPropertyByEntityFullNameArgs
        {
            public string strEntityName { get; set; }
            public string strPropertyName { get; set; }
        }
         
        public class GetPropertiesListByEntityFullNameArgs
        {
            public List<string> arrFullName { get; set; }
            public string strPropertyName { get; set; }
        }
         
        public class GetEventByEntityFullNameArgs
        {
            public string strEntityName { get; set; }
            public string strEventName { get; set; }
        }
         
        public class GetEventsListByEntityFullNameArgs
        {
            public List<string> arrFullName { get; set; }
            public string strEventName { get; set; }
        }
         
        public class GetOperationByEntityFullNameArgs
        {
            public string strEntityName { get; set; }
            public string strOperationName { get; set; }
        }
         
        public class GetOperationsListByEntityFullNameArgs
        {
            public List<string> arrFullName { get; set; }
            public string strOperationName { get; set; }
        }
         
        public class GetPageByFullNameArgs
        {
            public string strPageName { get; set; }
        }
         
        /// <summary>
        /// Page lookups mirror the entity ones. GetAllPageListArgs takes page names plus paging,
        /// and the page-state pair takes one or several page names with one state string.
        /// </summary>
        public class GetAllPageListArgs
        {
            public List<string> arrPageName { get; set; }
            public PagerSearchArgs PagerSearch { get; set; }
        }
         
        public class GetPageStateByPageFullNameArgs
        {
            public string strPageName { get; set; }
            public string strPageState { get; set; }
        }
         
        public class GetPageStateListByPageFullNameArgs
        {
            public List<string> arrFullName { get; set; }
            public string strPageState { get; set; }
        }
         
        /// <summary>
        /// Takes a single code string, spelled fullCode as in QueryModuleTreeArgs.
        /// </summary>
        public class GetBizComponentArgs
        {
            public string fullCode { get; set; }
        }
         
        /// <summary>
        /// 业务实体
        /// </summary>
        public class SimpleEntity
        {
            /// <summary>
            /// 组键: EntityKeyName.FieldName
            /// </summary>
            public string EntityKeyName { get; set; }

            /// <summary>
            /// 字段名
            /// </summary>
            public string FieldName { get; set; }

            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 别名
            /// </summary>
            public string Alias { get; set; }

            /// <summary>
            /// 类型
            /// </summary>
            public string Type { get; set; }

            /// <summary>
            /// 描述
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// OppositeEntity is a string, not a SimpleEntity reference, unlike Arguments and
            /// DetailEntities below.
            /// </summary>
            public string OppositeEntity { get; set; }

            /// <summary>
            /// 对应类型
            /// </summary>
            public string OppositeType { get; set; }

            public string URL { get; set; }

            /// <summary>
            /// Arguments and DetailEntities make SimpleEntity recursive: each child is another
            /// SimpleEntity that may hold its own lists. Code walking them must handle a null list
            /// at any depth. Nothing here stops an instance from appearing in its own subtree, and
            /// an unguarded recursive walk over such a subtree would not end.
            /// </summary>
            public List<SimpleEntity> Arguments { get; set; }

            public List<SimpleEntity> DetailEntities { get; set; }
        }

        /// <summary>
        /// Wraps one page of SimpleEntity items with its paging state; both members start null.
        /// </summary>
        public class PagerSimpleEntity
        {
            public List<SimpleEntity> ListSimpleEntity { get; set; }
            public PagerResultArgs PagerResult { get; set; }
        }
        /// <summary>
        /// 业务构件实体
        /// </summary>
        public class BizComponent
        {
            /// <summary>
            /// The constructor sets nothing, so Pages, Activitys and EntityEvents are null rather
            /// than empty lists until assigned, and callers must allocate them before adding items.
            /// </summary>
            public BizComponent()
            {
            }
            public string Name { get; set; }
            /// <summary>
            /// ProcessXml is held as raw text, and this class neither parses nor validates it.
            /// </summary>
            public string ProcessXml { get; set; }
            public SimpleEntity MasterEntity { get; set; }
            public List<Page> Pages { get; set; }
            public List<Activity> Activitys { get; set; }
            public List<SimpleEntity> EntityEvents { get; set; }

            /// <summary>
            /// Page and Activity are nested types, so outside code names them BizComponent.Page and
            /// BizComponent.Activity.
            /// </summary>
            public class Page
            {
                public string FullCode { get; set; }
                public string Alias { get; set; }
            }
            public class Activity
            {
                /// <summary>
                /// ActivityType is free text rather than an enum, so any string is accepted.
                /// </summary>
                public string ActivityType { get; set; }
                public string FullCode { get; set; }
                public string Name { get; set; }
                /// <summary>
                /// 页面状态
                /// </summary>
                public string PageState { get; set; }
                public string PageAlias { get; set; }
                public string PageStateAlias { get; set; }
                public string Alias { get; set; }
                public string OperationName { get; set; }
                public string URL { get; set; }
                /// <summary>
                /// PageEntity and OperationEntity reuse SimpleEntity, while PageState,
                /// OperationName and the alias fields sit beside them as separate strings; nothing
                /// here keeps the two in step.
                /// </summary>
                public SimpleEntity PageEntity { get; set; }
                public SimpleEntity OperationEntity { get; set; }
                /// <summary>
                /// UnitXml, like ProcessXml on the parent, is stored as unparsed text.
                /// </summary>
                public string UnitXml { get; set; }
            }
        }

        /// <summary>
        /// 枚举数据类型
        /// </summary>
        public class EnumDataType
        {
            /// <summary>
            /// Value is a string rather than a number, so any conversion is left to the code that
            /// reads it.
            /// </summary>
            public string Name { get; set; }
            public string Alias { get; set; }
            public string Value { get; set; }
            public string Description { get; set; }
        }

    }
     
    namespace ProcessObject
    {

        #region 服务方法的参数

        /// <summary>
        /// 查询
        /// </summary>
        public class QueryArgs
        {
            public string moduleFullCode { get; set; }
            public string kind { get; set; }
            /// <summary>
            /// 查询状态
            /// -1=所有在线的及所有离线的
            /// 1=仅在线的
            /// 2=仅离线的
            /// </summary>
            public string searchStatus { get; set; }
            /// <summary>
            /// searchStatus above is a string, so its codes travel as text, and any other text
            /// passes through unchecked.
            /// </summary>
            public MetadataObject.PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// Carries ordering directly in OrderKey and IsAsc instead of a PagerSearchArgs, so unlike
        /// QueryArgs it has no page index or page size.
        /// </summary>
        public class QueryEnabledProcessArgs
        {
            public string ModuleFullCode { get; set; }

            public string Kind { get; set; }

            public string OrderKey { get; set; }

            public bool IsAsc { get; set; }
        }

        /// <summary>
        /// 删除
        /// 参数：删除ID
        /// </summary>
        public class DeleteArgs
        {
            /// <summary>
            /// 流程ID
            /// </summary>
            public long id { get; set; }
        }

        /// <summary>
        /// OldKind and NewKind are plain strings, and equal values or nulls are not rejected here.
        /// </summary>
        public class UpdateProcessKindArgs
        {
            public string ModuleFullCode { get; set; }
            public string OldKind { get; set; }
            public string NewKind { get; set; }
        }

        /// <summary>
        /// Names its target by module code and kind rather than by the id that DeleteArgs uses.
        /// </summary>
        public class DeleteProcessByKindArgs
        {
            public string ModuleFullCode { get; set; }
            public string Kind { get; set; }
        }

        /// <summary>
        /// 在线流程循环检查和发布
        /// </summary>
        public class CheckAndDeployArgs
        {
            public string processCode { get; set; }
        }

        /// <summary>
        /// DeployOption and DisableOption below share one shape: a process code, an integer
        /// SelType, and a list of items, each with an integer Type and two strings. The meaning of
        /// the integer codes is not defined in this file, and DeployItemList starts null.
        /// </summary>
        public class DeployOption
        {
            public string ProcessCode { get; set; }

            public int SelType { get; set; }

            public List<DeployItem> DeployItemList { get; set; }

            public class DeployItem
            {
                public int Type { get; set; }

                public string Vers { get; set; }

                public string Instances { get; set; }
            }
        }

        public class CheckAndDisableArgs
        {
            public string processCode { get; set; }
        }

        /// <summary>
        /// Matches DeployOption member for member. DisableItem is a distinct type from DeployItem,
        /// so a DeployItem list cannot be assigned to DisableItemList without copying each item.
        /// </summary>
        public class DisableOption
        {
            public string ProcessCode { get; set; }

            public int SelType { get; set; }

            public List<DisableItem> DisableItemList { get; set; }

            public class DisableItem
            {
                public int Type { get; set; }

                public string Vers { get; set; }

                public string Instances { get; set; }
            }
        }

        /// <summary>
        /// Has no members, so an instance carries no data.
        /// </summary>
        public class GetAllProcessStatusArgs
        { }
         
        /// <summary>
        /// This class, GetProcessNameByIdArgs, IsRepeatProcessCodeArgs and
        /// GetProcessStatusByCodeArgs each carry a long id and a string code. Their spellings
        /// differ in casing between classes, such as processID versus ProcessID, so code copying
        /// between them must match each exact name.
        /// </summary>
        public class GetProcessByCodeArgs
        {
            public long processID { get; set; }
            public string processCode { get; set; }
        }
         
        public class GetProcessNameByIdArgs
        {
            public long ProcessID { get; set; }
            public string ProcessCode { get; set; }
        }
         
        public class IsRepeatProcessCodeArgs
        {
            public long processID { get; set; }
            public string processCode { get; set; }
        }
         
        public class GetNextProcessCodeArgs
        {
            /// <summary>
            /// iNum is an int that stays 0 when unset.
            /// </summary>
            public int iNum { get; set; }
        }
         
        public class QueryModuleTreeArgs
        {
            public string fullCode { get; set; }
        }
         
        public class ProcessUnUpSetArgs
        {
            public string processCode { get; set; }
        }
         
        public class GetProcessStatusByCodeArgs
        {
            public long processID { get; set; }
            public string processCode { get; set; }
        }

        /// <summary>
        /// Selects by module code and kind, the same pair carried by QueryEnabledProcessArgs and
        /// DeleteProcessByKindArgs.
        /// </summary>
        public class GetProcessStatusByBizArgs
        {
            public string ModuleFullCode { get; set; }

            public string Kind { get; set; }
        }

        #endregion

        #region 返回结果的结构

        public class QueryEnabledProcessResult
        {
            public string ProcessCode { get; set; }
            public string ProcessName { get; set; }
        }

        public class CheckAndDeployResult
        {
            /// <summary>
            /// The explicit backing field behaves like an auto-property: the setter does no
            /// checking, so a negative count is stored as given.
            /// </summary>
            private int _processInstanceCount;
            public int ProcessInstanceCount
            {
                get { return _processInstanceCount; }
                set { _processInstanceCount = value; }
            }

            public string ProcessCode { get; set; }
        }

        /// <summary>
        /// Same members as CheckAndDeployResult, but a separate type, so one cannot be assigned to
        /// the other.
        /// </summary>
        public class CheckAndDisableResult
        {
            private int _processInstanceCount;
            public int ProcessInstanceCount
            {
                get { return _processInstanceCount; }
                set { _processInstanceCount = value; }
            }

            public string ProcessCode { get; set; }
        }
        /// <summary>
        /// ProcessVersion is long here, while version numbers in ProcessVersionObject are int, so
        /// assigning from this class to those needs an explicit narrowing cast.
        /// </summary>
        public class ProcessEntity
        {
            public long ProcessID { get; set; }
            public long ProcessVersion { get; set; }
            public string ProcessName { get; set; }
            public string ProcessCode { get; set; } 
        }
         
        /// <summary>
        /// Its list member, TemplateList, holds ProcessEntity items.
        /// </summary>
        public class PagerProcess
        {
            public List<ProcessEntity> TemplateList { get; set; }
            public MetadataObject.PagerResultArgs PagerResult { get; set; }
        }
         
        /// <summary>
        /// One module-tree node as flat data. No child collection is held, so each node stands
        /// alone, and IsLeaf is only a stored flag.
        /// </summary>
        public class ModuleTreeResult
        {
            /// <summary>
            /// 唯一标识
            /// </summary>
            public long ID { get; set; }
            /// <summary>
            /// 显示的文本
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 功能模块代码
            /// </summary>
            public string Code { get; set; }
            /// <summary>
            /// 功能模块全代码
            /// </summary>
            public string FullCode { get; set; }
            /// <summary>
            /// 是否是树叶节点
            /// </summary>
            public bool IsLeaf { get; set; }
            /// <summary>
            /// 是否是业务构件
            /// </summary>
            public bool IsBizComponent { get; set; }
            /// <summary>
            /// IsSystem is a plain flag that stays false when unset.
            /// </summary>
            public bool IsSystem { get; set; }
            /// <summary>
            /// 流程版本状态
            /// </summary>
            public int Status { get; set; }
        }
         
        /// <summary>
        /// StatusCode is a string here, whereas ModuleTreeResult.Status is an int, so the two
        /// status forms cannot be compared without conversion.
        /// </summary>
        public class GetProcessStatusByCodeResult
        {
            public string StatusCode { get; set; }

            public string ProcessName { get; set; }

            public string StatusName { get; set; }
        }

        public class GetProcessStatusByBizResult
        {
            public string ProcessCode { get; set; }

            public string ProcessName { get; set; }

            public string StatusCode { get; set; }

            public string StatusName { get; set; }
        }

        #endregion
    }

    /// <summary>
    /// Json 返回数据的对象：用于流程定义
    /// </summary>
    namespace ProcessOrgObject
    {

        /// <summary>
        /// 保存
        /// </summary>
        public class SaveArgs
        {
            /// <summary>
            /// orgFIDs, orgFNames and orgScripts are three separate arrays, and this class does not
            /// require them to be non-null or of equal length.
            /// </summary>
            public string processCode { get; set; }
            public int processVer { get; set; }
            public string[] orgFIDs { get; set; }
            public string[] orgFNames { get; set; }
            public string[] orgScripts { get; set; }
        }
    }     
     
    /// <summary>
    /// Json 返回数据的对象：用于流程定义
    /// </summary>
    namespace ProcessVersionObject
    {

        #region 服务方法的参数
         
        /// <summary>
        /// 查询
        /// 参数：流程代码、查询状态
        /// </summary>
        public class QueryArgs
        {
            /// <summary>
            /// Takes processCode where ProcessObject.QueryArgs takes moduleFullCode and kind, while
            /// keeping the same searchStatus codes and paging member.
            /// </summary>
            public string processCode { get; set; }
            /// <summary>
            /// 查询状态
            /// -1=所有在线的及所有离线的
            /// 1=仅在线的
            /// 2=仅离线的
            /// </summary>
            public string searchStatus { get; set; }
            public MetadataObject.PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// 服务方法的参数
        /// </summary>
        public class SaveArgs
        {
            /// <summary>
            /// The largest argument class here, holding definition and diagram text, strPngs,
            /// identifiers, localised names, organisation arrays, kind and module code. It repeats
            /// the organisation arrays of ProcessOrgObject.SaveArgs, a different type, so values
            /// move between the two field by field.
            /// </summary>
            public string define { get; set; }
            public string diagram { get; set; }
            public string strPngs { get; set; }
            /// <summary>
            /// processId and versionId are long while processVer is int; all three stay zero when
            /// unset.
            /// </summary>
            public long processId { get; set; }
            public long versionId { get; set; }
            public string processType { get; set; }
            public string processCode { get; set; }
            public int processVer { get; set; }
            /// <summary>
            /// processNameLang and processName are separate arrays with no length check here.
            /// </summary>
            public string[] processNameLang { get; set; }
            public string[] processName { get; set; }
            public string description { get; set; }
            public string[] orgFIDs { get; set; }
            public string[] orgFNames { get; set; }
            public string[] orgScripts { get; set; }
            public string kind { get; set; }
            public string moduleFullCode { get; set; }
        }
         
        /// <summary>
        /// 删除
        /// 参数：删除ID
        /// </summary>
        public class DeleteArgs
        {
            /// <summary>
            /// 流程ID
            /// </summary>
            public long id { get; set; }
        }
         
        /// <summary>
        /// 参数：流程代码、版本号、取流程xml及下一个流程代码和下一个版本
        /// </summary>
        public class GetProcessXmlAndNextCodeArgs
        {
            public long id { get; set; }
            public string processCode { get; set; }
            public int processVer { get; set; }
            /// <summary>
            /// needNextProcessCode and needNextProcessVer default to false when not set.
            /// </summary>
            public bool needNextProcessCode { get; set; }
            public bool needNextProcessVer { get; set; }
        }
         
        /// <summary>
        /// Has no members, so an instance carries no data.
        /// </summary>
        public class GetAllProcessVersionStatusArgs
        { }
         
        public class GetProcessVersionByCodeArgs
        {
            public long id { get; set; }
            public string processCode { get; set; }
            public int processVer { get; set; }
        }
         
        /// <summary>
        /// 服务方法的参数
        /// 参数：流程代码、版本号、版本ID
        /// </summary>
        public class IsRepeatProcessVersionArgs
        {
            public string processCode { get; set; }
            public int processVersion { get; set; }
            /// <summary>
            /// versionId is long while processVersion is int, matching the id and version types
            /// used by SaveArgs.
            /// </summary>
            public long versionId { get; set; }
        }
         
        /// <summary>
        /// 服务方法的参数
        /// </summary>
        public class GetNextProcessVersionArgs
        {
            public string processCode { get; set; }
            public int iNum { get; set; }
        }
         
        #endregion

        #region 返回结果的结构

        /// <summary>
        /// Types match SaveArgs' processId, versionId, processCode and processVer, so values copy
        /// across without conversion.
        /// </summary>
        public class ProcessVersionSaveResult
        {
            public long ProcessID { get; set; }
            public long VersionID { get; set; }
            public string ProcessCode { get; set; }
            public int ProcessVer { get; set; }
        }
         
        /// <summary>
        /// Holds three text members, the current ID, code and version, and PriorProcessCode and
        /// PriorProcessVer. When the prior pair is not filled, it stays null and 0.
        /// </summary>
        public class GetProcessXmlAndNextCodeResult
        {
            public string strFileName { get; set; }
            public string strChartXml { get; set; }
            public string strFlowXml { get; set; }
            public long ID { get; set; }
            public string ProcessCode { get; set; }
            public int ProcessVer { get; set; }
            public string PriorProcessCode { get; set; }
            public int PriorProcessVer { get; set; }
        }
         
        /// <summary>
        /// 查询流程相关
        /// </summary>
        public class GetPriorProcessCodeArgs
        {
            public string processCode { get; set; }
        }

        public class PriorProcessResult
        {
            public string ProcessCode { get; set; }
            public int ProcessVer { get; set; }
        }
         
        #endregion
    } 


    /// <summary>
    /// Json 返回数据的对象：用于活动模板
    /// </summary>
    namespace TemplateObject
    {

        #region 服务方法的参数
         
        /// <summary>
        /// 查询
        /// </summary>
        public class QueryArgs
        {
            /// <summary>
            /// The category filter is named searchKind here, not kind as in
            /// ProcessObject.QueryArgs, and getSystem defaults to false.
            /// </summary>
            public string moduleFullCode { get; set; }
            public string searchKind { get; set; }
            public bool getSystem { get; set; }
            public MetadataObject.PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// 删除
        /// 参数：删除ID
        /// </summary>
        public class DeleteArgs
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public long templateID { get; set; }
        }
         
        /// <summary>
        /// 保存：（新增或修改）
        /// </summary>
        public class SaveArgs
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public long templateID { get; set; }
            /// <summary>
            /// 模板名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 栏目
            /// </summary>
            public string kind { get; set; }
            /// <summary>
            /// 活动类型
            /// </summary>
            public string activityType { get; set; }
            /// <summary>
            /// 模板内容
            /// </summary>
            public string content { get; set; }
            /// <summary>
            /// 模板变量
            /// </summary>
            public string args { get; set; }
            /// <summary>
            /// 模板描述
            /// </summary>
            public string description { get; set; }
            /// <summary>
            /// templateID above is a long that stays 0 when unset; every other member here is a
            /// string.
            /// </summary>
            public string moduleFullCode { get; set; }
        }
         
        /// <summary>
        /// 根据ID取相应的模板
        /// </summary>
        public class GetTemplateByIdArgs
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public long templateID { get; set; }
        }
         
        /// <summary>
        /// 取模板列表：用于模板页或操作对话框
        /// </summary>
        public class GetTemplatePageListArgs
        {
            /// <summary>
            /// This class and GetTemplateGridPageListArgs below share moduleFullCode, kind,
            /// parentName and paging. This one adds bGetContent, which stays false unless set.
            /// </summary>
            public string moduleFullCode { get; set; }
            /// <summary>
            /// 模板栏目
            /// </summary>
            public string kind { get; set; }
            /// <summary>
            /// 是否要取content
            /// </summary>
            public bool bGetContent { get; set; }

            public string parentName { get; set; }
            public MetadataObject.PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// 取模板列表：用于模板页或操作对话框
        /// </summary>
        public class GetTemplateGridPageListArgs
        {
            /// <summary>
            /// containChild is the member the grid variant has in place of bGetContent; it defaults
            /// to false.
            /// </summary>
            public bool containChild { get; set; }
            public string moduleFullCode { get; set; }
            /// <summary>
            /// 模板栏目
            /// </summary>
            public string kind { get; set; }
            public string parentName { get; set; }
            public MetadataObject.PagerSearchArgs PagerSearch { get; set; }
        }
         
        /// <summary>
        /// 取所栏目列表
        /// </summary>
        public class GetAllTemplateKindArgs
        { }
        
        #endregion

        #region 服务方法的返回结果

        /// <summary>
        /// CreateTime and LastModifyTime are strings, not DateTime, so any date formatting or
        /// parsing happens in the code that fills or reads them.
        /// </summary>
        public class TemplateGridResult
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public long ID { get; set; }
            /// <summary>
            /// 模板名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 活动类型
            /// </summary>
            public string ActivityType { get; set; }
            /// <summary>
            /// 模板描述
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// 创建人
            /// </summary>
            public string CreatorName { get; set; }
            /// <summary>
            /// 创建时间
            /// </summary>
            public string CreateTime { get; set; }
            /// <summary>
            /// 最近修改人
            /// </summary>
            public string LastModifierName { get; set; }
            /// <summary>
            /// 最近修改时间
            /// </summary>
            public string LastModifyTime { get; set; }
        }
         
        /// <summary>
        /// Carries TemplateGridResult rows with creator and modifier fields, while PagerTemplate
        /// below carries TemplateResult rows with Args and Content. Both use the TemplateList name
        /// and MetadataObject.PagerResultArgs.
        /// </summary>
        public class PagerGridTemplate
        {
            public List<TemplateGridResult> TemplateList { get; set; }
            public MetadataObject.PagerResultArgs PagerResult { get; set; }
        }

        public class TemplateResult
        {
            /// <summary>
            /// 模板ID
            /// </summary>
            public long ID { get; set; }
            /// <summary>
            /// 模板名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 活动类型
            /// </summary>
            public string ActivityType { get; set; }
            /// <summary>
            /// 模板描述
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// 模板变量
            /// </summary>
            public string Args { get; set; }
            /// <summary>
            /// 模板内容
            /// </summary>
            public string Content { get; set; } 
        }
         
        public class PagerTemplate
        {
            public List<TemplateResult> TemplateList { get; set; }
            public MetadataObject.PagerResultArgs PagerResult { get; set; }
        }

        #endregion
    }
}
