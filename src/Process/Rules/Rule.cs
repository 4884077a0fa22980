/*
 * Base for process rules. It holds an ID, a validated name, and a condition that starts as "true";
 * the condition has no setter, so it is edited in place rather than replaced. Condition2 goes
 * through the virtual DoGetCondition2, which returns "true" unless a subclass overrides it. The
 * validator name is the rule's Name.
 */
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class Rule : ValueChangedNotifier
    {
        private string _id;
        private string _name;       

        private Condition _condition = new Condition("true");

        public Rule()
        {
            OnProcessObjectFieldChanged(null, _condition, "Condition");
        }

        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        [ProcessNotNullOrEmptyValidator(false)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {                
                if (value == _name)
                {
                    return;
                }

                _name = value;
            }
        }
       

        [ProcessObjectValidator("", false)]
        [ProcessNotNullOrEmptyValidator(false)]
        public Condition Condition
        {
            get
            {
                return _condition;
            }            
        }

        //通常使用到的Condition
        protected virtual string DoGetCondition2()
        {
            // Default hook result: a rule with no override reports Condition2 as "true", whatever
            // its Condition holds.
            return "true";
        }

        public string Condition2
        {
            get
            {
                return DoGetCondition2();
            }
        }

        //Utility
        public override string GetValidatorName()
        {
            // Validation identifies the rule by Name, which is null until it is set.
            return Name;
        }        
    }
}
