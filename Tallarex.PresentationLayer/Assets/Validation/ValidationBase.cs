using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Reflection;
using Tallarex.PresentationLayer.Assets.Binding;

namespace Tallarex.PresentationLayer.Assets.Validation
{
    /// <summary>
    /// Base for ViewModel classes, that implements validations and undo behavior.
    /// </summary>
    public abstract class ValidationBase : BindableBase, IDataErrorInfo
    {
        #region Validation logic
        /// <summary>
        /// List of invalid properties in ViewModel.
        /// </summary>
        protected List<string> errors = new List<string>();

        /// <summary>
        /// List of validation rules that are applied in ViewModel
        /// </summary>
        private Dictionary<string, Tuple<Func<object>, Func<object, IValidationRule>>> validationRules = new Dictionary<string, Tuple<Func<object>, Func<object, IValidationRule>>>();

        /// <summary>
        /// Dictionary of safety valid values of the bindings
        /// </summary>
        private Dictionary<string, object> validProperties = new Dictionary<string, object>();

        /// <summary>
        /// Dictionary of should be changes
        /// </summary>
        private Dictionary<string, object> changedProperties = new Dictionary<string, object>();
        
        /// <summary>
        /// Lock object
        /// </summary>
        private readonly object syncObject = new object();

        /// <summary>
        /// Clear validation rules
        /// </summary>
        protected void ClearValidationRules()
        {
            validationRules.Clear();
        }

        /// <summary>
        /// Add validation rule to defined property.
        /// </summary>
        /// <param name="propertyExpr">Expression to returned property</param>
        /// <param name="rule">Rule builder. Is called immediately after property change</param>
        protected void AddValidationRule(Expression<Func<object>> propertyExpr,Func<object,IValidationRule> rule)
        {
            //get binding path
            MemberExpression memberExpression = propertyExpr.Body as MemberExpression ?? ((UnaryExpression)propertyExpr.Body).Operand as MemberExpression;
            // Only member names are used as keys, so rules for two properties with the same name
            // on different objects would collide.
            var bindingPath = memberExpression.Member.Name;

            //compile expression to function
            var compiledExpr = propertyExpr.Compile();

            //remove existing rule
            if (validationRules.ContainsKey(bindingPath))
            {
                // Adding a rule for an existing property replaces it instead of throwing on the
                // duplicate key.
                RemoveValidationRule(bindingPath);
            }
            
            //add validation rule
            validationRules.Add(bindingPath, new Tuple<Func<object>,Func<object,IValidationRule>>(compiledExpr,rule));
        }

        /// <summary>
        /// UpdateValidationRule
        /// </summary>
        /// <param name="propertyExpr"></param>
        /// <param name="rule"></param>
        protected void UpdateValidationRule(Expression<Func<object>> propertyExpr, Func<object, IValidationRule> rule)
        {
            //get binding path
            MemberExpression memberExpression = propertyExpr.Body as MemberExpression ?? ((UnaryExpression)propertyExpr.Body).Operand as MemberExpression;
            var bindingPath = memberExpression.Member.Name;

            RemoveValidationRule(bindingPath);
            AddValidationRule(propertyExpr, rule);


        }
        /// <summary>
        /// Remove validation rule in given property
        /// </summary>
        /// <param name="PropertyName"></param>
        protected void RemoveValidationRule(string PropertyName)
        {
            if (validationRules.ContainsKey(PropertyName))
            {
                validationRules.Remove(PropertyName);
            }
        }
        /// <summary>
        /// For custom validation rule: (check GreaterOrEqualThanRule class)
        /// 
        /// 1) propertyName is String , the property of this view model, set propertyName = "SomeProperty";  
        /// 2) propertyName is Empty String, there is no property for validation, validation is done inside this template 
        /// </summary>
        /// <param name="PropertyName">Name of property, whose validity should be checked.</param>
        /// <returns>Returned string is an error message.</returns>
        protected string Validate(string PropertyName)
        {
            // Properties without a rule are always valid and return an empty message.
            var result = string.Empty;

            //if validation rule exists
            if (validationRules.ContainsKey(PropertyName))
            {
                //get value of the property
                var value = validationRules[PropertyName].Item1();

                //build validation test
                var Rule = validationRules[PropertyName].Item2(value);

                // An empty DefaultMessage means valid; any text is the error shown to the user.
                result = Rule.DefaultMessage;

                //if everything is OK
                if (String.IsNullOrEmpty(result))
                {
                    //update list of valid properties
                    lock (syncObject)
                    {
                        if (validProperties.ContainsKey(PropertyName))
                        {
                            // Only values that passed are recorded, so RestoreValidState returns
                            // to the last accepted value.
                            validProperties[PropertyName] = value;
                        }
                        else
                        {
                            validProperties.Add(PropertyName, value);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// SetupDefaultValidState
        /// </summary>
        /// <param name="propertyExpr"></param>
        protected void SetupDefaultValidState(params Expression<Func<object>>[] propertyExpr)
        {
            lock (syncObject)
            {
                //clear collections
                validProperties.Clear();
                // Both snapshots start equal, so HasChanged is false right after this call, but a
                // null string is stored as empty and counts as changed while it stays null.
                changedProperties.Clear();

                //for each property
                foreach (Expression<Func<object>> property in propertyExpr)
                {
                    //get binding path
                    MemberExpression memberExpression = property.Body as MemberExpression ?? ((UnaryExpression)property.Body).Operand as MemberExpression;
                    var bindingPath = memberExpression.Member.Name;

                    //get real value of binded property
                    object realValue = this.GetType().GetProperty(bindingPath).GetValue(this, null);

                    //if value is value type
                    if (realValue != null && realValue.GetType().IsValueType)
                    {
                        validProperties.Add(bindingPath, realValue);
                        changedProperties.Add(bindingPath, realValue);
                    }
                    else if (memberExpression.Type == typeof(string))
                    {
                        var tmp = (realValue as string) ?? string.Empty;
                        validProperties.Add(bindingPath, tmp);
                        changedProperties.Add(bindingPath, tmp);
                    }
                    else 
                    {
                        validProperties.Add(bindingPath, realValue);
                        changedProperties.Add(bindingPath, realValue);
                    }
                }
            }
        }

        /// <summary>
        /// RestoreValidState
        /// </summary>
        internal virtual void RestoreValidState()
        {
            lock (syncObject)
            {
                //back to valid state copy of all valid values        
                foreach (var item in validProperties.ToArray())
                {
                    var prop = GetType().GetProperty(item.Key, BindingFlags.Instance | BindingFlags.Public);
                    if (null != prop && prop.CanWrite)
                    {
                        // Read-only properties are skipped; the setters run and raise their own
                        // change notifications.
                        prop.SetValue(this, item.Value, null);
                    }
                }
            }
        }

        /// <summary>
        /// HasChanged
        /// </summary>
        protected bool HasChanged()
        {
            lock (syncObject)
            {
                //go through all data
                foreach (var item in changedProperties.ToArray())
                {
                    var prop = GetType().GetProperty(item.Key, BindingFlags.Instance | BindingFlags.Public);
                    //get real value of binded property
                    object modelValue = item.Value;
                    object realValue = prop.GetValue(this, null);

                    // The static Equals also compares a stored null.
                    if (!object.Equals(modelValue, realValue))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// ValidationExecute
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="withCommandRefresh"></param>
        /// <returns></returns>
        protected string ValidationExecute(string propertyName, bool withCommandRefresh = true)
        {
            //do validation
            string result = Validate(propertyName);

            //remove validation error is there is any
            if (errors.Contains(propertyName))
            {
                // The error list holds each property at most once: it is removed first, then added
                // back only if it still fails.
                errors.Remove(propertyName);
            }

            //if some new error has occured
            if (!string.IsNullOrEmpty(result))
            {
                errors.Add(propertyName);
            }

            //notify commands
            if (withCommandRefresh)
            {
                RefreshCommands();
            }
            // HasError is raised on every validation so bindings to it update even when commands
            // are not refreshed.
            OnPropertyChanged(()=>HasError);
            return result;
        }

        /// <summary>
        /// RefreshCommands
        /// </summary>
        public virtual void RefreshCommands()
        {

        }
        #region IDataErrorInfo

        /// <summary>
        /// IDataErrorInfo.Error
        /// </summary>
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// HasError
        /// </summary>
        public bool HasError
        {
            get
            {
                return errors.Count > 0;
            }
        }

        /// <summary>
        /// IDataErrorInfo
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // WPF calls this indexer on each binding check, so every lookup revalidates and
                // refreshes commands.
                return ValidationExecute(columnName);
            }
        }
        #endregion
        #endregion
    }
}
