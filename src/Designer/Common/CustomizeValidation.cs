/*
 * Binding source whose ValidationError setter throws a ValidationException carrying the stored
 * message when ShowErrorMessage is true, so a binding with ValidatesOnExceptions reports it as an
 * error.
 */
using System.Windows;
using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Workflow.Designer
{
    public class CustomizeValidation : ValidationAttribute
    {
        private string message;
        public bool ShowErrorMessage { get; set; }
        public object ValidationError
        {
            get { return null; }
            set
            {
                if (ShowErrorMessage)
                    throw new ValidationException(message);
            }
        }

        public CustomizeValidation() { }
        public CustomizeValidation(string message)
        {
            this.message = message;
        }
    }
}
