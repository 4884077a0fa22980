namespace VALRELIO.Runtime.Validation.Validators
{
    /// <summary>
    /// 值校验器特性
    /// </summary>
    public abstract class ValueValidatorAttribute : ValidatorAttribute
    {
        /// <summary>
        /// 是否取反
        /// </summary>
        public bool Negated { get; set; }
    }
}
