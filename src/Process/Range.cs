/*
 * An empty NodeContainer subclass; all of its behaviour comes from the base.
 */
using System;

namespace VALRELIO.Workflow.Process
{
    public class Range : NodeContainer
    {
        #region ----Constructors----

        public Range()
        {

        }

        #endregion
    }
}
