/*
 * Keeps one shared, settable list of simple entities and looks entries up in it by exact name.
 * Both lookups return the first entity whose Name equals the argument. When the list has not been
 * set, they return null or an empty alias instead of failing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALRELIO.Workflow.Biz.Processes.JsonDataType.MetadataObject;
using System.Xml.Serialization;
using System.Windows.Browser;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// 实体缓存
    /// </summary>
    public static class EntityCache
    {
        /// <summary>
        /// 实体列表
        /// </summary>
        public static List<SimpleEntity> CacheSimpleEntityLst { get; set; }

        /// <summary>
        /// 根据实体名称获取实体
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static SimpleEntity GetSimpleEntityByName(string name)
        {
            SimpleEntity entity = null;
            // Only a null list is skipped here; an empty list falls through to FirstOrDefault,
            // which returns null.
            if (CacheSimpleEntityLst != null && CacheSimpleEntityLst.Count >= 0)
            {
                entity = CacheSimpleEntityLst.FirstOrDefault(p => p.Name == name);
            }
            return entity;
        }
        /// <summary>
        /// 获取实体别名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetAliasByName(string name)
        {
            SimpleEntity entity = null;
            string strAlias = ""; ;
            if (CacheSimpleEntityLst != null && CacheSimpleEntityLst.Count >= 0)
            {
                entity = CacheSimpleEntityLst.FirstOrDefault(p => p.Name == name);
            }
            // An unknown name or an unset list yields the empty string, not null; a found entity's
            // Alias is returned as stored, so it may still be null.
            if (entity != null)
            {
                strAlias = entity.Alias;
            }
            return strAlias;
        }
    }
}
