/*
 * Base for the process handlers below: it only switches IgnoreObjectPathName on at construction
 * and leaves all other behavior to the shared action handler.
 */
using System.ComponentModel.DataAnnotations;
using VALRELIO.Workflow.Process.Rules;
using VALRELIO.Workflow.Process.Validators;
using VALRELIO.Workflow.Common.Actions;

namespace VALRELIO.Workflow.Process.Handlers
{
    public class Handler : VALRELIO.Workflow.Common.Actions.Handler
    {
        public Handler()
        {
            IgnoreObjectPathName = true;
        }
    }
}
