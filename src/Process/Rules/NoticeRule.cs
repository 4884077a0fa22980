/*
 * User rule whose CreateTask always returns false and whose condition is built from the
 * semicolon-separated When string by DoGetCondition2.
 */
using System;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{
    public class NoticeRule : BaseUserRule
    {
        private string _when;

        public string When
        {
            get { return _when; }
            set
            {
                if (value == _when) return;

                _when = value;
            }
        }

        public bool CreateTask()
        {
            return false;
        }

        protected override String DoGetCondition2()
        {
            // A null or empty When gives the condition "false".
            if (String.IsNullOrEmpty(When)) return "false";

            // Example: a When of "finish;back" gives "doingAction('advance') ||
            // doingAction('advanceQuery') || doingAction('back') || doingAction('backQuery')".
            // Empty segments are skipped, so ";;" also ends as "false".
            String[] ss = _when.Split(';');
            String r = "";
            for (int i = 0; i < ss.Length; i++)
            {
                String s = ss[i];
                if (String.IsNullOrEmpty(s)) continue;

                // Only the exact word "finish" is renamed, to "advance"; every other segment is
                // used unchanged.
                if (s.Equals("finish"))
                {
                    s = "advance";
                }

                String s2 = String.Format("{0}Query", s);

                String s3 = String.Format("doingAction('{0}') || doingAction('{1}')", s, s2);

                if (r.Length == 0) r = s3;
                else r = String.Format("{0} || {1}", r, s3);
            }

            return r.Length == 0 ? "false" : r;
        }

        [ProcessListValidator(false)]
        [SameNullOrNotNullValidator("When", "ExecutorRanges", SameNullOrNotNullType.NullOrNotNull, SameNullOrNotNullThen.FormerPropertyNotNullThen, true)]
        public new ProcessList<Executor> ExecutorRanges
        {
            get { return base.ExecutorRanges; }
        }
    }
}
