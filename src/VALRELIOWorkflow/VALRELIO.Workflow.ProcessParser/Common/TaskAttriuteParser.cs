using System;
using VALRELIO.Workflow.Process.Common;

namespace VALRELIO.Workflow.Process.Parsers.Common
{
    #region  Task Attribute Parser
    /// <summary>
    /// Parses a task attribute that holds an id and a name.
    /// </summary>
    public class TaskAttriuteParser : NameParser
    {
        #region  Public Method
        protected override object DoCreateObject()
        {
            return new TaskAttribute();
        }

        /// <summary>
        /// Name is assigned after the base parse, so this value wins over any the base set; missing
        /// id or name becomes an empty string.
        /// </summary>
        protected override void DoParseAttribute()
        {
            base.DoParseAttribute();
            //Parse the id attribute from the XML node, and then assign it to the TaskAttribute object.
            TaskAttribute.ID = _content.GetAttributeStringValue("id", "");
            //Parse the name attribute from the XML node, and then assign it to the TaskAttribute object.
            TaskAttribute.Name = _content.GetAttributeStringValue("name", "");
        }


        /// <summary>
        /// Both attributes are set after the base content, so they override any value the base
        /// wrote under the same names.
        /// </summary>
        protected override void DoSerialize()
        {
            base.DoSerialize();
            //Set the id attribute for the XML node, which is the value of the id property of the TaskAttribute object.
            _content.SetAttributeStringValue("id", TaskAttribute.ID);
            //Set the name attribute for the XML node, which is the value of the name property of the TaskAttribute object.
            _content.SetAttributeStringValue("name", TaskAttribute.Name);
        }
        #endregion  Public Method

        #region  Properties
        public TaskAttribute TaskAttribute
        {
            get { return (TaskAttribute)Object; }
        }
        #endregion  Properties
    }
    #endregion  Task Attribute Parser
}
