/*
 * Pairs a script call string with a list of Property parameters. Both carry validator attributes,
 * and the parameter list is reported as a field at construction.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class Script : ValueChangedNotifier
    {
        private string _script;
        private ProcessList<Property> _properties = new ProcessList<Property>(false);

        public Script()
            : base()
        {
            // Reports the list as the Properties field, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._properties, "Properties");
        } 

        /// <summary>
        /// 脚本调用名称
        /// 支持参数区域中的数据表达式
        /// </summary>
        [ProcessNotNullOrEmptyValidator(false)]
        public string ScriptString
        {
            get
            {
                return this._script;
            }
            set
            {
                this._script = value;
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<Property> Properties
        {
            // No setter: parameters are added to this same list.
            get { return this._properties; }
        }
    }
}
