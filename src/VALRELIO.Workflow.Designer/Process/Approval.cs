/*
 * Holds an approval outcome: a result string, a multilingual remark, a flag for whether a remark
 * is required, and a list of vote items. The constructor passes the two child objects created by
 * the field initializers, the remark and the vote list, to OnProcessObjectFieldChanged with a null
 * old value, and then turns on IgnoreObjectPathName. The string and bool properties are plain
 * fields with no change reporting.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using Newtonsoft.Json;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 审批结果
    /// </summary>    
    public class Approval : ValueChangedNotifier 
    {
        public Approval()
        {
            // Only the object-valued fields are reported, each under the name of its public
            // property; Result and MustRemark are not.
            this.OnProcessObjectFieldChanged(null, this._remark, "Remark");
            this.OnProcessObjectFieldChanged(null, this._items, "Items");

            this.IgnoreObjectPathName = true;
        }

        /// <summary>
        /// 审批结果
        /// </summary>
        public string Result
        {
            get { return _result; }
            set
            {
                _result = value;
            }
        }

        /// <summary>
        /// 审批意见
        /// </summary>
        [ProcessObjectValidator("",false)]
        public MultiLangName Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;                
            }
        }

        /// <summary>
        /// 是否必填意见
        /// </summary>
        public bool MustRemark
        {
            get { return _mustRemark; }
            set
            {                
                _mustRemark = value;
            }
        }

        #region 公共方法

        /// <summary>
        /// 增加投票项
        /// </summary>
        /// <param name="item"></param>
        public void AddVoteItem(VoteItem item)
        {
            // Appends to whatever list Items currently holds, so after Items has been set to null
            // this throws NullReferenceException.
            _items.Add(item);
        }

        /// <summary>
        /// 投票项目列表
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        [ProcessListValidator(false)]
        public ProcessList<VoteItem> Items
        {
            get { return _items; }
            // Replaces the list without reporting the change, unlike the list created by the field
            // initializer.
            set { _items = value; }
        }

        #region 序列化
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public string SaveToJsonString()
        {           
            return "";
        }

        #endregion

        #endregion

        #region 私有字段

        /// <summary>
        /// 审批结果
        /// </summary>
        private string _result;

        /// <summary>
        /// 审批意见
        /// </summary>
        private MultiLangName _remark = new MultiLangName();

        /// <summary>
        /// 投票项目列表
        /// </summary>
        private ProcessList<VoteItem> _items = new ProcessList<VoteItem>(false);

        /// <summary>
        /// 是否必填意见
        /// </summary>
        private bool _mustRemark;
        #endregion
    }
}
