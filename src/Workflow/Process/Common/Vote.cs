/*
 * A vote definition: multi-language topic and description texts, a list of VoteItem options, a
 * count and a ViewData flag. Name reads the topic in the current UI culture. The validator
 * attributes on Name, Items and Count check for a topic, for items, and for a Count within 1 to
 * int.MaxValue.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{ 
    public class Vote : ValueChangedNotifier
    {
        private MultiLangExpression _topics = new MultiLangExpression();
        private MultiLangExpression _description = new MultiLangExpression();
        private int _count;
        private bool _viewData = false;

        private ProcessList<VoteItem> _items = new ProcessList<VoteItem>(false);

        public Vote()
            : base()
        {
            // Topics, description and items are reported as fields, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._topics, "Topics");
            OnProcessObjectFieldChanged(null, this._description, "Description");
            OnProcessObjectFieldChanged(null, this._items, "Items");

            IgnoreObjectPathName = true;
        } 

        [ProcessNotNullOrEmptyValidator(false)]
        public string Name
        {
            // Gives null when the topic has no entry for the current culture, and the non-empty
            // validator on Name then sees that null.
            get { return this._topics.GetValue(""); }
        }

        [ProcessObjectValidator("", false)]
        [ProcessNotNullOrEmptyValidator(false)]
        public MultiLangExpression Topics
        {
            get { return this._topics; }
        }

        [ProcessObjectValidator("", false)]
        public MultiLangExpression Description
        {
            get { return this._description; }
        }

        public void AddVoteItem(VoteItem item)
        {
            // Options are appended in order with no duplicate check.
            this._items.Add(item);
        }

        [ProcessNotNullOrEmptyValidator(false)]
        [ProcessListValidator(false)]
        public ProcessList<VoteItem> Items
        {
            get { return this._items; }
        }

        [ProcessListMustLengthRangValidator(MustLengthType.Base, 1, int.MaxValue, false)]
        public int Count
        {
            get { return this._count; }
            // Stored unchecked; the 1 to int.MaxValue range is applied by validation, so 0 is
            // accepted here.
            set { this._count = value; }
        }

        public bool ViewData
        {
            get { return this._viewData; }
            set { this._viewData = value; }
        }

        public string SaveToJsonString()
        {
            return "";
        }
    }
}
