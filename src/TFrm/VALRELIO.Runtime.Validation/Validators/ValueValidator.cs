/*
 * Validator base with a negation flag fixed at construction. The flag picks which of two subclass
 * default templates is used when no explicit template was given.
 */
namespace VALRELIO.Runtime.Validation.Validators
{
    /// <summary>
    /// 校验值的校验器：可取反，提示模板随是否取反而定
    /// </summary>
    public abstract class ValueValidator : Validator
    {
        private readonly bool _negated;

        protected ValueValidator(string messageTemplate, string tag, bool negated)
            : base(messageTemplate, tag)
        {
            _negated = negated;
        }

        public bool Negated
        {
            get { return _negated; }
        }

        protected override string DefaultMessageTemplate
        {
            // An explicit template in the base class still wins over both defaults.
            get { return _negated ? DefaultNegatedMessageTemplate : DefaultNonNegatedMessageTemplate; }
        }

        protected abstract string DefaultNegatedMessageTemplate { get; }

        protected abstract string DefaultNonNegatedMessageTemplate { get; }
    }
}
