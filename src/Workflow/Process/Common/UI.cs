/*
 * Holds a URL expression and a template expression for a user interface. Enabled is true when
 * either has text, and Clear empties both.
 */
using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Process.Validators;


namespace VALRELIO.Workflow.Process.Common
{
    public class UI : ValueChangedNotifier
    {
        private Expression _url = new Expression(null);
        private Expression _template = new Expression(null);

        public UI()
            : base()
        {
            // Both expressions are reported as fields, with null as the prior value.
            OnProcessObjectFieldChanged(null, this._url, "URL");
            OnProcessObjectFieldChanged(null, this._template, "Template");
        }

        public Expression URL
        {
            get
            {
                return this._url;
            }
        }

        public Expression Template
        {
            get
            {
                return this._template;
            }
        }

        public void Clear()
        {
            // Clears the existing expression objects rather than replacing them.
            this._url.Clear();
            this._template.Clear();
        }

        public bool Enabled
        {
            get
            {
                // A URL alone is enough; both empty gives false.
                return !string.IsNullOrEmpty(this._url.Value) || !string.IsNullOrEmpty(this._template.Value);
            }
        }
    }
}
