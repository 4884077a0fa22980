/*
 * Handles the attributes common to task parsers. It reads async (default false) and skip (default
 * empty string) into the TaskUnit after the unit attributes, and writes them back in the same way.
 */
using System.Linq;

using VALRELIO.Workflow.Process.Tasks;

namespace VALRELIO.Workflow.Process.Parsers.Tasks
{
    public abstract class TaskUnitParser : UnitParser
    {
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();

            TaskUnit.Async = _content.GetAttributeBoolValue("async", false);
            TaskUnit.Skip = _content.GetAttributeStringValue("skip", "");
        }
        protected override void DoSerialize()
        {
            base.DoSerialize();

            // async is written only when true, so a non-async task carries no async attribute. The
            // parse default of false restores the same value.
            if (TaskUnit.Async)
            {
                _content.SetAttributeBoolValue("async", TaskUnit.Async, false);
            }

            // skip is passed with an empty-string default, matching the value DoParseAttribute
            // uses when the attribute is missing.
            _content.SetAttributeStringValue("skip", TaskUnit.Skip, "");
        }

        public VALRELIO.Workflow.Process.Tasks.TaskUnit TaskUnit
        {
            get
            {
                return (VALRELIO.Workflow.Process.Tasks.TaskUnit)_object;
            }
        }
    }
}
