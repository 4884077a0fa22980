/*
 * Holds string codes for process event types and maps a code to its display name. GetEvents builds
 * a new list of eight code/name pairs on every call, and GetNameByValue searches it, returning ""
 * when nothing matches.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace VALRELIO.Workflow.Designer
{
    /// <summary>
    /// Static members only; instances carry no state.
    /// </summary>
    public class EventType
    {
        //（1）event属性：事件类型，有start、abort、play、dell、pause、finish、advance、back，共8个类型。 start：启动时； abort：中止时； play：激活时； dell：放弃时； pause：挂起时； finish：完成时； advance：流转时； back：回退时；
        public const string Start = "start";
        public const string Abort = "abort";
        public const string Play = "play";
        public const string Finish = "finish";
        public const string Timeout = "timeout";
        public const string Trans = "trans";
        public const string Advance = "advance"; 
        public const string Back = "back";
        public const string Dell = "dell";
        public const string Pause = "pause"; 
        public const string Refresh = "refresh";

        /// <summary>
        /// 获取事件
        /// </summary>
        /// <returns>返回事件列表</returns>
        private static List<KeyValue> GetEvents()
        {
            // Dell, Pause, Refresh and Trans ("trans") have no entry here, so their names resolve
            // to ""; the code "transmit" has an entry but no constant.
            return new List<KeyValue>() { 
                new KeyValue(){Name="启动时",Value=Start},
                new KeyValue(){Name="结束时",Value=Finish},
                new KeyValue(){Name="中止时",Value=Abort},
                new KeyValue(){Name="激活时",Value=Play},
                new KeyValue(){Name="流转时",Value=Advance},
                new KeyValue(){Name="回退时",Value=Back},
                new KeyValue(){Name="转发时",Value="transmit"},
                new KeyValue(){Name="超时时",Value=Timeout}
            };
        }

        /// <summary>
        /// 通过值获取名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetNameByValue(string value)
        {
            string name = "";
            var items = GetEvents();
            // The match is exact and case-sensitive: "back" gives "回退时", while "Back" or null
            // gives "".
            var item = items.FirstOrDefault(p => p.Value == value);//如果有重复的则返回第一个。
            if (item!=null)
            {
                name = item.Name;
            }
            return name;
        }

    }
}
