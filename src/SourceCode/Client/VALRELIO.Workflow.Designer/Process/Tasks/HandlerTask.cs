/*
 * Task whose work is one replaceable Handler. Init runs the base initialisation and then registers
 * whatever Handler holds as an init/after listener.
 */
using System;

namespace VALRELIO.Workflow.Process.Tasks
{
    /// <summary>
    ///处理者类任务，照成功逻辑执行处理者类逻辑,如：脚本任务、服务任务等
    /// </summary>
    public class HandlerTask : TaskUnit
    {
        protected Handlers.Handler _handler;

        [Validators.ProcessObjectValidator("", false)]
        public Handlers.Handler Handler
        {
            get { return _handler; }
            set
            {
                // Object.Equals also matches null to null, so assigning the current value sends no
                // change notice. Any other value reports both the old and the new handler.
                if (Object.Equals(value, _handler))
                    return;
                var oldHandler = _handler;
                _handler = value;
                OnProcessObjectFieldChanged(oldHandler, value, "Handler");
            }
        }

        public override void Init()
        {
            base.Init();
            AddInternalListener("init", "after", Handler);
        }
    }
}
