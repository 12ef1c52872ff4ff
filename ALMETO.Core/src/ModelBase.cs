/*
 * Keeps at most one ValidationError per property name and exposes it through INotifyDataErrorInfo.
 * Subclasses call ValidateRange or ValidateEnum with a lambda that names a property. The property
 * name is read from the lambda, an error or null is computed, and SetError stores or removes it.
 * ErrorsChanged is raised when an error is stored or an existing one is removed. Range limits that
 * are not passed in are looked up by reflection among the public static fields of the runtime
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Almeto.Mvvm;
using ValidationHelpers;

namespace ALMETO.Core
{
    /// <summary>
    /// Base of the models: property notification plus validation reported through
    /// INotifyDataErrorInfo, with at most one error per property.
    /// </summary>
    public abstract class ModelBase : PropertyNotificationObject, INotifyDataErrorInfo
    {
        /// <summary>
        /// A new error for the same property overwrites the previous one.
        /// </summary>
        private readonly Dictionary<string, ValidationError> _errors = new Dictionary<string, ValidationError>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            // Warnings are stored too, so a property with only a warning also makes this true.
            get { return _errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            ValidationError error;
            // A null name returns an empty array, since no object-level errors are kept.
            if (propertyName != null && _errors.TryGetValue(propertyName, out error))
                return new[] { error };
            return new ValidationError[0];
        }

        /// <summary>
        /// Outside minimo..maximo gives errorLevel, capped by maximoRotinaErrorLevel; inside that
        /// but outside the recommended range gives a Warning. A limit not passed is read from the
        /// class's constant named after the property (MinimoTempo, MaximoTempo for Tempo).
        /// </summary>
        protected void ValidateRange<TProperty>(Expression<Func<TProperty>> propriedade, decimal valor, decimal? minimo = null, decimal? maximo = null, decimal? valorIdeal = null, ErrorLevel errorLevel = ErrorLevel.Error, decimal? minimoRecomendado = null, decimal? maximoRecomendado = null, ErrorLevel maximoRotinaErrorLevel = ErrorLevel.Error)
        {
            string nome = GetPropertyName(propriedade);
            // The hard range is checked first, and the recommended range only when the value
            // passes it. Example with limits 0..100 and recommended 10..90: 150 gives an Error
            // naming 0 and 100, 95 gives a Warning naming 10 and 90, and 50 gives null. Passing
            // maximoRotinaErrorLevel as Warning turns the 150 case into a Warning.
            var erro = GetRangeValidationError(valor, minimo ?? GetLimite("Minimo" + nome), maximo ?? GetLimite("Maximo" + nome), valorIdeal, errorLevel, maximoRotinaErrorLevel)
                ?? GetRangeValidationError(valor, minimoRecomendado, maximoRecomendado, valorIdeal, ErrorLevel.Warning);
            // A null error clears any earlier one for the property.
            SetError(nome, erro);
        }

        protected void ValidateEnum<TEnum>(Expression<Func<TEnum>> propriedade, TEnum valor)
        {
            // Any value that is not a declared member, such as a cast integer, is an Error with no
            // ideal value.
            var erro = Enum.IsDefined(typeof(TEnum), valor) ? null : new ValidationError(ErrorLevel.Error, string.Format("{0} não é um valor válido.", valor), null);
            SetError(GetPropertyName(propriedade), erro);
        }

        /// <summary>
        /// Null when valor lies within minimo..maximo (a missing limit does not bound).
        /// </summary>
        protected ValidationError GetRangeValidationError(decimal valor, decimal? minimo, decimal? maximo, decimal? valorIdeal = null, ErrorLevel errorLevel = ErrorLevel.Error, ErrorLevel maximoRotinaErrorLevel = ErrorLevel.Error)
        {
            // A missing limit is replaced by valor itself, so that side always passes. Example:
            // minimo null, maximo 10, valor 12 gives 12 >= 12 true but 12 <= 10 false, so an
            // error.
            if (valor >= (minimo ?? valor) && valor <= (maximo ?? valor))
                return null;
            // Takes the lower of the two levels, since Warning sorts below Error. An Error capped
            // at Warning becomes a Warning.
            var nivel = errorLevel > maximoRotinaErrorLevel ? maximoRotinaErrorLevel : errorLevel;
            // A null limit formats as empty text in the message.
            return new ValidationError(nivel, string.Format("O valor {0} está fora da faixa de {1} a {2}.", valor, minimo, maximo), valorIdeal);
        }

        private void SetError(string propriedade, ValidationError erro)
        {
            if (erro != null)
                _errors[propriedade] = erro;
            else if (!_errors.Remove(propriedade))
                return;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propriedade));
        }

        private decimal? GetLimite(string nomeConstante)
        {
            // GetType gives the runtime type, so a subclass's constants are found.
            // FlattenHierarchy also reaches public static fields declared on base classes.
            // Convert.ToDecimal accepts integer or floating constants alike.
            var campo = GetType().GetField(nomeConstante, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return campo == null ? (decimal?)null : Convert.ToDecimal(campo.GetValue(null));
        }

        private static string GetPropertyName(LambdaExpression propriedade)
        {
            // The lambda body must be a plain member access such as () => Tempo. Any other form
            // throws InvalidCastException.
            return ((MemberExpression)propriedade.Body).Member.Name;
        }
    }
}
