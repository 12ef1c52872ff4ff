/*
 * Maps property names of one INotifyPropertyChanged source to handlers and runs the matching
 * handler when that source reports a change. Registering a name subscribes through the base
 * class's weak listener, and removing it unsubscribes. The base class routes each event back into
 * OnPropertyChanged or OnAllPropertiesChanged. Handlers get the source as read from the weak
 * reference at call time, and register and remove calls return the observer for chaining.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace ALMETO.Core {
    public class PropertyObserver<TPropertySource> : PropertyObserverBase
        where TPropertySource : INotifyPropertyChanged {
        #region Fields

        IDictionary<string, Action<TPropertySource>> _propertyToHandlerMap;

        #endregion Fields

        #region Constructors

        public PropertyObserver(TPropertySource propertySource)
            : base(propertySource) {
            _propertyToHandlerMap = new Dictionary<string, Action<TPropertySource>>();
        }

        #endregion Constructors

        #region Methods

        public PropertyObserver<TPropertySource> RegisterHandler(string propertyName, Action<TPropertySource> handler) {
            if (propertyName == null) {
                throw new ArgumentNullException(nameof(propertyName));
            }
            if (handler == null) {
                throw new ArgumentNullException(nameof(handler));
            }
            // A listener is added only the first time a name appears; registering the same name
            // again replaces the handler without subscribing twice.
            if (!_propertyToHandlerMap.ContainsKey(propertyName)) {
                AddListener(propertyName);
            }
            _propertyToHandlerMap[propertyName] = handler;
            return this;
        }

        /// <summary>
        /// Takes the name from a lambda such as s =&gt; s.Ponto; a lambda that is not a property
        /// access yields a null name, and so an ArgumentNullException from the string overload.
        /// </summary>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler) {
            if (expression == null) {
                throw new ArgumentNullException(nameof(expression));
            }
            string propertyName = GetPropertyName(expression);
            return RegisterHandler(propertyName, handler);
        }

        public PropertyObserver<TPropertySource> RemoveHandler(string propertyName) {
            if (propertyName == null) {
                throw new ArgumentNullException(nameof(propertyName));
            }
            _propertyToHandlerMap.Remove(propertyName);
            RemoveListener(propertyName);
            return this;
        }

        public PropertyObserver<TPropertySource> RemoveHandler(Expression<Func<TPropertySource, object>> expression) {
            if (expression == null) {
                throw new ArgumentNullException(nameof(expression));
            }
            string propertyName = GetPropertyName(expression);
            return RemoveHandler(propertyName);
        }

        public void ClearHandlers() {
            // The keys are copied to an array first because RemoveHandler deletes from the
            // dictionary, which would invalidate a live enumeration of its Keys.
            foreach (string propertyName in _propertyToHandlerMap.Keys.ToArray()) {
                RemoveHandler(propertyName);
            }
        }

        protected string GetPropertyName(Expression<Func<TPropertySource, object>> expression) {
            MemberExpression memberExpression;
            // A value-type property, such as a decimal, is boxed to object, so the body arrives
            // wrapped in a Convert UnaryExpression whose operand holds the member access.
            if (expression.Body is UnaryExpression unaryExpression) {
                memberExpression = unaryExpression.Operand as MemberExpression;
            } else {
                memberExpression = expression.Body as MemberExpression;
            }
            if (memberExpression != null) {
                // The member must be a property; for a field access this cast gives null, and so
                // does the name, which the callers reject with ArgumentNullException.
                PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
                return propertyInfo?.Name;
            } else {
                return null;
            }
        }

        protected new TPropertySource GetPropertySource() {
            object propertySource = base.GetPropertySource();
            // Hides the base method to return the typed source, or default when the weak reference
            // no longer holds it.
            return propertySource == null ? default(TPropertySource) : (TPropertySource)propertySource;
        }

        protected override bool OnPropertyChanged(string propertyName) {
            Action<TPropertySource> handler;
            if (_propertyToHandlerMap.TryGetValue(propertyName, out handler)) {
                handler(GetPropertySource());
                return true;
            } else {
                return false;
            }
        }

        protected override bool OnAllPropertiesChanged() {
            TPropertySource source = GetPropertySource();
            // Runs for an empty or null property name; every registered handler runs once with the
            // same source instance.
            foreach (var handler in _propertyToHandlerMap.Values) {
                handler(source);
            }
            return true;
        }

        #endregion Methods
    }
}
