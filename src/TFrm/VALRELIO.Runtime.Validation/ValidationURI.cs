/*
 * Mutable location of a validated object, holding a Key path and a display Caption.
 */
namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验对象的位置：Key 为对象路径，Caption 为显示路径
    /// </summary>
    public class ValidationURI
    {
        public ValidationURI(string key, string caption)
        {
            Key = key;
            Caption = caption;
        }

        public string Key { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Copies both values into an existing instance, overwriting them; the target must not be
        /// null.
        /// </summary>
        public void CloneTo(ValidationURI target)
        {
            target.Key = Key;
            target.Caption = Caption;
        }
    }
}
