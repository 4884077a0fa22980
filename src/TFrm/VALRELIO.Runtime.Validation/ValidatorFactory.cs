/*
 * Declares the And/Or composition kinds and a validator factory contract. Callers test whether a
 * validator can be built for a Type, IType or type name, then create one, optionally for a named
 * ruleset or a generic type.
 */
using System;
using VALRELIO.Runtime.Validation.Reflection;

namespace VALRELIO.Runtime.Validation
{
    public enum CompositionType { And, Or }

    #region Validator Factory

    public interface IValidataionFactoryProvider
    {
        bool CanCreateValidator(Type type);
        bool CanCreateValidator(IType type);
        bool CanCreateValidator(string typeName);
        Validator CreateValidator(Type type);
        Validator CreateValidator(IType type);
        Validator<T> CreateValidator<T>();
        Validator CreateValidator(string typeName);
        Validator CreateValidator(Type type, string ruleset);
        Validator CreateValidator(IType type, string ruleset);
        Validator<T> CreateValidator<T>(string ruleset);
        Validator CreateValidator(string typeName, string ruleset);
    }

    #endregion

}
