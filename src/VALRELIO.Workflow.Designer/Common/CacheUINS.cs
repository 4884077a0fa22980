/*
 * Keeps two static lists that every dialog instance shares, simple UI entries and UI templates.
 * Each list stays null until a dialog stores a loaded result in it.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.TemplateObject;

namespace VALRELIO.Workflow.Designer
{
    public class UICache
    {
        /// <summary>
        /// 选择UI界面 缓存数据
        /// </summary>
        public static List<SimpleEntity> CacheSimpleUILst { get; set; }
    }

    public class UITemplateCache
    {
        /// <summary>
        /// 选择模板界面 缓存数据
        /// </summary>
        public static List<TemplateResult> CacheUITemplateLst { get; set; }
    }
}
