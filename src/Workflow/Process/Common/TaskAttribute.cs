/*
 * A Name with its own ID and name strings, keyed by ID plus language.
 */
namespace VALRELIO.Workflow.Process.Common
{
    public class TaskAttribute : Name
    {
        private string _id;
        private string _name;

        public string ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public string Key
        {
            get
            {
                // Plain concatenation: ID "t1" and Lang "en" give "t1en".
                return this.ID + this.Lang;
            }
        }

        public override string GetValidatorName()
        {
            // Validation reports name the attribute by its ID.
            return this.ID;
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
    }
}
