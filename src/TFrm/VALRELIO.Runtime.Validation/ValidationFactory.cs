/*
 * Builds a validator for a type from ValidatorAttribute instances found by reflection on the type
 * and on its public instance properties, and caches it per type. TypeValidator first runs the
 * type-level validators on the object. It then reads each attributed property and runs that
 * property's validators on the value, giving each one a ValidationURI built from the property name
 * or from KeyCreator. KeyCreator is static and is read at validation time, not at build time, so
 * changing it also affects validators that are already cached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using VALRELIO.Runtime.Validation.Reflection;

namespace VALRELIO.Runtime.Validation
{
    /// <summary>
    /// 校验器工厂：按类型及其属性上的校验器特性生成校验器
    /// </summary>
    public static class ValidationFactory
    {
        // 类型校验器只由特性决定，按类型缓存，避免每校验一个对象都重新反射
        private static readonly ConcurrentDictionary<Type, Validator> _validators = new ConcurrentDictionary<Type, Validator>();

        /// <summary>
        /// 生成属性校验结果路径
        /// </summary>
        public static IValidationResultKeyCreator KeyCreator { get; set; }

        /// <summary>
        /// Returns the same cached instance as CreateValidator.
        /// </summary>
        public static Validator CreateValidatorFromAttributes(Type targetType)
        {
            return CreateValidator(targetType, string.Empty);
        }

        /// <summary>
        /// 生成类型的校验器（特性不区分规则集，ruleset 只作上下文传递）
        /// </summary>
        public static Validator CreateValidator(Type targetType, string ruleset)
        {
            // The ruleset is not part of the cache key, so every ruleset shares one validator per
            // type. Under concurrent first use GetOrAdd may build more than one TypeValidator, but
            // only one is stored and returned.
            return _validators.GetOrAdd(targetType, type => new TypeValidator(type));
        }

        /// <summary>
        /// Each matching attribute yields one validator. It is always given the validated type, not
        /// the property's type, and inherited attributes are requested too.
        /// </summary>
        private static List<Validator> CreateValidators(MemberInfo member, Type targetType)
        {
            List<Validator> validators = new List<Validator>();
            foreach (ValidatorAttribute attribute in member.GetCustomAttributes(typeof(ValidatorAttribute), true))
            {
                validators.Add(attribute.CreateValidator(targetType));
            }
            return validators;
        }

        /// <summary>
        /// 类型校验器：先校验类型上的特性，再把每个属性的值交给该属性的校验器
        /// </summary>
        private class TypeValidator : Validator
        {
            /// <summary>
            /// Validators from attributes on the class itself. They run before any property
            /// validator.
            /// </summary>
            private readonly List<Validator> _typeValidators;
            /// <summary>
            /// Kept as a list of pairs in the order reflection returns the properties, so results
            /// come out in that order. Properties without validator attributes never appear here
            /// and are never read.
            /// </summary>
            private readonly List<KeyValuePair<PropertyInfo, List<Validator>>> _propertyValidators = new List<KeyValuePair<PropertyInfo, List<Validator>>>();

            public TypeValidator(Type targetType)
                : base(null, null)
            {
                _typeValidators = CreateValidators(targetType, targetType);
                // GetProperties also returns inherited public properties, so attributes declared
                // on a base class such as Node apply to every subclass.
                foreach (PropertyInfo property in targetType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexers are skipped because GetValue with a null index list throws for
                    // them.
                    if (property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    List<Validator> validators = CreateValidators(property, targetType);
                    if (validators.Count > 0)
                    {
                        _propertyValidators.Add(new KeyValuePair<PropertyInfo, List<Validator>>(property, validators));
                    }
                }
            }

            protected internal override void DoValidate(object objectToValidate, object currentTarget, ValidationURI validationUri, ValidationResults validationResults)
            {
                // A null object yields no results, and no property is read.
                if (objectToValidate == null)
                {
                    return;
                }
                foreach (Validator validator in _typeValidators)
                {
                    // Type-level validators see the object as both value and current target and
                    // keep the caller's URI. That URI is null when validation started from
                    // Validator.Validate(object).
                    validator.DoValidate(objectToValidate, objectToValidate, validationUri, validationResults);
                }
                foreach (KeyValuePair<PropertyInfo, List<Validator>> pair in _propertyValidators)
                {
                    PropertyInfo property = pair.Key;
                    // An exception thrown by a getter propagates and ends the whole validation.
                    object value = property.GetValue(objectToValidate, null);
                    // Without KeyCreator, Key and Caption are both the bare property name, e.g.
                    // "Code". With it, the key is built from the declaring type, so Code on any
                    // Node subclass passes "VALRELIO.Workflow.Process.Node".
                    ValidationURI uri = KeyCreator == null
                        ? new ValidationURI(property.Name, property.Name)
                        : KeyCreator.CreateKey(objectToValidate, null, objectToValidate, new TypeName(property.DeclaringType.FullName), property.Name);
                    foreach (Validator validator in pair.Value)
                    {
                        // Property validators get the value, with the owning object as
                        // currentTarget.
                        validator.DoValidate(value, objectToValidate, uri, validationResults);
                    }
                }
            }

            protected override string DefaultMessageTemplate
            {
                // TypeValidator records no result of its own; all results come from the inner
                // validators.
                get { return ""; }
            }
        }

        /// <summary>
        /// Wraps a full type name so that it can be passed where an IType is expected.
        /// </summary>
        private class TypeName : IType
        {
            private readonly string _fullName;

            public TypeName(string fullName)
            {
                _fullName = fullName;
            }

            public string FullName
            {
                get { return _fullName; }
            }
        }
    }
}
