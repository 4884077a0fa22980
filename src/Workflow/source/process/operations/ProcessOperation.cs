/*
 * Builds the text expressions for process operations such as start, abort or advance. Each
 * concrete class names itself in its constructor. All of them except ScriptOperation format
 * keyword=value, with the values separated by @. Each value comes from an expression property that
 * falls back to pc, pv, uc or '' when its field is null or empty. TaskOperation adds the unit,
 * result and remark values used by the task-level operations. The inherited Expression property
 * reaches these formats through the parameterless DoGetExpression override.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Workflow.Process.Operations
{
    public abstract class ProcessOperation : Operation
    {
        private String _processCode;
        private String _processVersion;
        private String _data;
        /// <summary>
        /// Assigned by the subclass constructors and read through Name, which has no setter.
        /// </summary>
        protected String _name;

        public String ProcessCode
        {
            get { return _processCode; }
            set { _processCode = value; }
        }

        public String ProcessVersion
        {
            get { return _processVersion; }
            set { _processVersion = value; }
        }

        public String Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Returns src unless it is null or empty, and the fallback otherwise. Example:
        /// DoGetExpression(null) and DoGetExpression("") both give '' (two single quotes), while
        /// DoGetExpression("P1") gives P1. This is an overload and not the abstract override.
        /// </summary>
        protected String DoGetExpression(String src, String defaultValue="''")
        {
            String _ret;
            if (String.IsNullOrEmpty(src))
            {
                _ret = defaultValue;
            }
            else
                _ret = src;
            return _ret;
        }

        public String ProcessIDExpression
        {
            get
            {
                // Yields pc when ProcessCode is unset, and the code itself otherwise.
                return DoGetExpression(_processCode, "pc");
            }
        }

        public String ProcessVersionExpression
        {
            get
            {
                // Yields pv when ProcessVersion is unset.
                return DoGetExpression(_processVersion, "pv");
            }
        }

        public String DataExpression
        {
            get
            {
                return DoGetExpression(_data);
            }
        }
        public String Name
        {
            get
            {
                return _name;
            }
        }


    }

    /// <summary>
    /// Adds unit, result and remark values to the process ones. UnitIDExpression falls back to uc,
    /// and the result and remark expressions fall back to ''.
    /// </summary>
    public abstract class TaskOperation : ProcessOperation
    {
        private String _unitCode;
        private String _result;
        private String _remark;

        public String UnitIDExpression
        {
            get
            {
                return DoGetExpression(_unitCode, "uc");
            }
        }

        public string UnitCode
        {
            get { return _unitCode; }
            set { _unitCode = value; }
        }

        public string Result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string ResultExpression
        {
            get
            {
                return DoGetExpression(_result);
            }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string RemarkExpression
        {
            get
            {
                return DoGetExpression(_remark);
            }
        }
    }

    public class AbortOperation : TaskOperation
    {
        public AbortOperation()
        {
            _name = "abort";
        }
        protected override string DoGetExpression()
        {
            // Example: ProcessCode P1 with no Data gives abort=P1@null@''.
            return String.Format("abort={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    /// <summary>
    /// Same name and expression as AbortOperation, but it derives straight from ProcessOperation
    /// and so carries no unit, result or remark values.
    /// </summary>
    public class AbortOperation2 : ProcessOperation
    {
        public AbortOperation2()
        {
            _name = "abort";
        }
        protected override string DoGetExpression()
        {
            return String.Format("abort={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    public class AdvanceOperation : TaskOperation
    {
        public AdvanceOperation()
        {
            _name = "advance";
        }
        protected override string DoGetExpression()
        {
            // Example: ProcessCode P1, UnitCode U2 and Data d give advance=P1@null@U2@d; with
            // nothing set the result is advance=pc@null@uc@''.
            return String.Format("advance={0}@null@{1}@{2}", ProcessIDExpression, UnitIDExpression, DataExpression);
        }
    }

    public class BackOperation : TaskOperation
    {
        public BackOperation()
        {
            _name = "back";
        }

        protected override string DoGetExpression()
        {
            // Same layout as advance, with the keyword back.
            return String.Format("back={0}@null@{1}@{2}", ProcessIDExpression, UnitIDExpression, DataExpression);
        }
    }

    public class DeleteOperation : ProcessOperation
    {
        public DeleteOperation()
        {
            _name = "delete";
        }

        protected override string DoGetExpression()
        {
            return String.Format("delete={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    public class PauseOperation : ProcessOperation
    {
        public PauseOperation()
        {
            _name = "pause";
        }

        protected override string DoGetExpression()
        {
            return String.Format("pause={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }
    public class PlayOperation : ProcessOperation
    {
        public PlayOperation()
        {
            _name = "play";
        }
        protected override string DoGetExpression()
        {
            return String.Format("play={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    public class RefreshOperation : ProcessOperation
    {
        public RefreshOperation()
        {
            _name = "refresh";
        }
        protected override string DoGetExpression()
        {
            return String.Format("refresh={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    public class ScriptOperation : ProcessOperation
    {
        private String _expresssion;

        public ScriptOperation()
        {
            _name = "script";
        }
        /// <summary>
        /// Returns the stored text unchanged, with no '' fallback, so Expression is null until
        /// Expression2 is set.
        /// </summary>
        protected override string DoGetExpression()
        {
           return _expresssion;
        }

        public string Expression2
        {
            get { return _expresssion; }
            set { _expresssion = value; }
        }
    }
    public class SignalOperation : ProcessOperation
    {
        public SignalOperation()
        {
            _name = "signal";
        }
        protected override string DoGetExpression()
        {
            return String.Format("signal={0}@null@{1}", ProcessIDExpression, DataExpression);
        }
    }

    public class StartAndAdvanceOperation : ProcessOperation
    {
        /// <summary>
        /// Hides the inherited _name and Name. Values set here feed NameExpression, while
        /// ProcessOperation.Name reads the separate base field, which this class never assigns.
        /// </summary>
        private String _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        protected override string DoGetExpression()
        {
            // Puts the version in the second slot instead of null. Example: only ProcessCode P1
            // set gives startProcessAndAdvance=P1@pv@''@''.
            return String.Format("startProcessAndAdvance={0}@{1}@{2}@{3}", ProcessIDExpression, ProcessVersionExpression, NameExpression, DataExpression);
        }
        public String NameExpression
        {
            get
            {
                return DoGetExpression(_name);
            }
        }
    }
    public class StartOperation : ProcessOperation
    {
        public StartOperation()
        {
            _name = "start";
        }

        private String _pName;

        public String ProcessName
        {
            get { return _pName; }
            set { _pName = value; }
        }
        protected override string DoGetExpression()
        {
            // Example: ProcessCode P1, ProcessVersion 2, ProcessName N and no Data give
            // start=P1@2@N@''.
            return String.Format("start={0}@{1}@{2}@{3}", ProcessIDExpression, ProcessVersionExpression, ProcessNameExpression, DataExpression);
        }

        public String ProcessNameExpression
        {
            get
            {
                return DoGetExpression(_pName);
            }
        }
    }
    public class TransOperation : TaskOperation
    {
        public TransOperation()
        {
            _name = "trans";
        }

        protected override string DoGetExpression()
        {
            // Same layout as advance, with the keyword trans.
            return String.Format("trans={0}@null@{1}@{2}", ProcessIDExpression, UnitIDExpression, DataExpression);
        }
    }
}
