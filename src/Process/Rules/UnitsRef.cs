/*
 * Holds referenced units with an Enabled flag. Enabled2 is true only when the flag is set and at
 * least one unit is listed.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Common;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Rules
{
    public class UnitsRef : ValueChangedNotifier
    {
        private bool _enabled;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Enabled2
        {
            get { return _enabled && _units.Count > 0; }
        }

        /// <summary>
        /// The field is typed List&lt;Unit&gt; but holds a ProcessList&lt;Unit&gt;, and it has only
        /// a getter, so callers add units in place.
        /// </summary>
        private List<Unit> _units = new ProcessList<Unit>();
        public List<Unit> Units
        {
            get { return _units; }
        }
    }
}
