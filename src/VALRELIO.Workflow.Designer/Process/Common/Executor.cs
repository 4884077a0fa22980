/*
 * An executor expression with a list of parameters. It starts with a null name and value, and its
 * Expression property is a read-only view of Value. The static GetListExpression combines several
 * executors into one script by nesting orByFID calls.
 */
using System.Xml.Serialization;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 执行者
    /// </summary>  
    public class Executor : Expression
    {
        public Executor() : base(null)
        {
            this.OnProcessObjectFieldChanged(null, _parameters, "Parameters");
        }

        /// <summary>
        /// 增加参数
        /// </summary>
        /// <param name="parameter"></param>
        public void AddParameter(ExecutorParameter parameter)
        {
            this._parameters.Add(parameter);
        }

        /// <summary>
        /// 执行者参数列表
        /// </summary>
        [ProcessListValidator(false)]
        public ProcessList<ExecutorParameter> Parameters
        {
            get
            {
                return this._parameters;
            }
        }

        /// <summary>
        /// 执行者表达式
        /// </summary>
        public string Expression
        {
            get
            {               
                // Returns Value, so it is null on a new executor until Value is set.
                return this.Value;
            }
        }

        /// <summary>
        /// 获得执行者列表表达式
        /// </summary>
        /// <param name="executors"></param>
        /// <returns></returns>
        public static string GetListExpression(ProcessList<Executor> executors)
        {
            // An empty list gives "", one executor gives its own expression, and each further
            // executor wraps the script built so far: for a, b, c the result is
            // "orByFID(orByFID(a, b), c)". A null list throws NullReferenceException at the Count
            // check.
            string script = "";

            if (executors.Count == 0)
            {
                return script;
            }

            script = executors[0].Expression;

            if (executors.Count > 1)
            {
                script = string.Format("orByFID({0}, {1})", script, executors[1].Expression);

                for (int i = 2; i < executors.Count; i++)
                {
                    script = string.Format("orByFID({0}, {1})", script, executors[i].Expression);
                }
            }
            return script;
        }

        /// <summary>
        /// 执行者参数列表
        /// </summary>
        private ProcessList<ExecutorParameter> _parameters = new ProcessList<ExecutorParameter>(false);
    }
}
