/*
 * Abstract base whose public Expression property is computed on every read by the subclass's
 * DoGetExpression.
 */
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Operations
{
    public abstract class Operation : ValueChangedNotifier 
    {

        protected abstract string DoGetExpression();

        public string Expression
        {
            get
            {
                return DoGetExpression();
            }
        }
    }
}
