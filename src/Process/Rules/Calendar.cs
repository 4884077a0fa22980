/*
 * Time settings for a rule: a mode string plus a limit and a warning, each given as days and
 * hours, as a time string, or as an Expression. HaveLimit and HaveWarning are derived from the
 * day, hour and expression parts, and Enabled follows HaveLimit alone.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Rules
{
    public class Calendar : ValueChangedNotifier
    {
        private string _mode = "5*8";
        private string _limitTime = null;
        private int _limitDay = 0;
        private int _limitHour = 0;
        private string _warningTime = null;
        private int _warningDay = 0;
        private int _warningHour = 0;
        private Expression _limit = new Expression();
        private Expression _warning = new Expression();

        public Calendar()
        {

        }

        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public bool HaveLimit
        {
            get
            {
                // True when either count is non-zero or the limit expression is enabled. LimitTime
                // is not consulted, so a LimitTime with zero days, zero hours and a disabled
                // expression gives false.
                return _limitDay != 0 || _limitHour != 0 || _limit.Enabled;
            }
        }

        public string LimitTime
        {
            get { return _limitTime; }
            set { _limitTime = value; }
        }

        public int LimitDay
        {
            get { return _limitDay; }
            set { _limitDay = value; }
        }

        public int LimitHour
        {
            get { return _limitHour; }
            set { _limitHour = value; }
        }

        public bool HaveWarning
        {
            get
            {
                return _warningDay != 0 || _warningHour != 0 || _warning.Enabled;
            }
        }

        public string WarningTime
        {
            get { return _warningTime; }
            set { _warningTime = value; }
        }

        public int WarningDay
        {
            get { return _warningDay; }
            set { _warningDay = value; }
        }

        public int WarningHour
        {
            get { return _warningHour; }
            set { _warningHour = value; }
        }

        public Expression Limit
        {
            get { return _limit; }
        }

        public Expression Warning
        {
            get { return _warning; }
        }

        public bool Enabled 
        {
            get
            {
                // Only the limit counts: a calendar with WarningDay 2 and no limit reports
                // HaveWarning true but Enabled false.
                return HaveLimit; 
            }
        }
    }
}
