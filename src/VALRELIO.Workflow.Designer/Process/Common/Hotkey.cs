/*
 * A named value whose language is required. Lang is redeclared only to carry the not-null-or-empty
 * validator, and it forwards to the inherited Lang.
 */
using System.Xml.Serialization;
using VALRELIO.Workflow.Process.Validators;

namespace VALRELIO.Workflow.Process.Common
{
    /// <summary>
    /// 热键
    /// </summary>
    
    public class Hotkey : NamedValue
    {
        [ProcessNotNullOrEmptyValidator(false)]
        public new string Lang
        {
            get
            {
                return base.Lang;
            }
            set
            {
                base.Lang = value;
            }
        }
    }
}
