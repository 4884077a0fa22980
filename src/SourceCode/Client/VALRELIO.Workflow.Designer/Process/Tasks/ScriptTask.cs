/*
 * Task backed by a ScriptHandler it creates itself and reports to the base class as "Handler".
 * Script reads and writes the handler's script, and Init registers the handler as an init/after
 * listener after the base initialisation.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Process.Handlers;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    /// 脚本任务
    /// </summary>
    public class ScriptTask : TaskUnit 
    {
        private ScriptHandler _handler = new ScriptHandler();
        
        public ScriptTask()
        {
            OnProcessObjectFieldChanged(null, _handler, "Handler");
        }

        [Validators.ProcessObjectValidator("", false)]
        public Common.Script Script
        {
            get { return _handler.Script; }
            // Sets the script on the handler only; this setter raises no change notice.
            set { _handler.Script = value; }
        }

        public override void Init()
        {
            base.Init();
            AddInternalListener("init", "after", _handler);
        }

        public new List<Unit> OutputUnits 
        {
            get 
            {
                return base.OutputUnits;
            }
        }
    }
}
