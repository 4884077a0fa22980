/*
 * Rule wrapping one Vote object, which is created and passed to OnProcessObjectFieldChanged in the
 * constructor and can be replaced through the setter.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;


namespace VALRELIO.Workflow.Process.Rules
{
    public class VoteRule : Rule
    {
        private Vote _vote = new Vote();

        public VoteRule()
        {
            OnProcessObjectFieldChanged(null, _vote, "Vote");
        }

        [ProcessObjectValidator("", false)]
        public Vote Vote
        {
            get { return _vote; }
            set { _vote = value; }
        }
    }
}
