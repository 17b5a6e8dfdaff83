/*
 * Base view model that raises property-change notifications on a captured dispatcher thread and
 * runs text validation on a background task. It keeps per-property error lists that WPF bindings
 * read through INotifyDataErrorInfo. A derived class calls ValidationText with a value and a
 * property key. The result is stored in the error dictionary and ErrorsChanged fires, after which
 * bindings query GetErrors and HasErrors. A per-key version counter lets only the newest
 * validation for a property apply its result.
 */
using JaltaRen.utils.validation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace JaltaRen.utils.mvvm
{
    public class ViewModelBaseWithValidate : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Chosen once in the constructor: the application dispatcher when one exists, otherwise
        /// the dispatcher of the constructing thread.
        /// </summary>
        private Dispatcher currentDispatcher;

        public bool isValid;

        private readonly IService _service = new ValidationServicePhoneNumber();

        private Dictionary<string, ICollection<string>> _validationErrors = new Dictionary<string, ICollection<string>>();

        /// <summary>
        /// Counts validation requests per property key; a result is applied only if its request is
        /// still the latest for that key.
        /// </summary>
        private readonly Dictionary<string, int> _validationVersions = new Dictionary<string, int>();

        public ViewModelBaseWithValidate()
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                currentDispatcher = Application.Current.Dispatcher;
            }
            else
            {
                currentDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string caller = null)
        {
            // Call OnPropertyChanged whenever a property is changed
            if (this.PropertyChanged != null)
            {
                // Off the dispatcher thread, the call is queued with BeginInvoke and returns at
                // once; the queued OnPropertyChanged then runs on the dispatcher thread, passes
                // this check and raises the event there.
                if (currentDispatcher.CheckAccess())
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(caller));
                }
                else
                {
                    currentDispatcher.BeginInvoke(new System.Action<string>(OnPropertyChanged), caller);
                }
            }
        }

        protected void RaisePropertyChanged(string caller)
        {
            // Call OnPropertyChanged whenever a property is changed
            if (this.PropertyChanged != null)
            {
                if (currentDispatcher.CheckAccess())
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(caller));
                }
                else
                {
                    currentDispatcher.BeginInvoke(new System.Action<string>(OnPropertyChanged), caller);
                }
            }
        }

        public Dictionary<string, ICollection<string>> ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                _validationErrors = value;

                OnPropertyChanged(nameof(ValidationErrors));
            }
        }

        protected async void ValidationText(string text, string propertyKey)
        {
            ICollection<string> validationErrors = null;
            int version;
            // TryGetValue leaves version at 0 for a new key, so the first request gets 1; if a
            // second request for the same key starts before the first finishes, it stores 2, and
            // the first then sees 2 != 1 and drops its result.
            _validationVersions.TryGetValue(propertyKey, out version);
            _validationVersions[propertyKey] = ++version;
            // The service runs on a thread-pool thread, and its error collection comes back
            // through the out parameter captured by the lambda.
            bool resultIsValid = await Task.Run(() => _service.ValidationText(text, out validationErrors));
            if (_validationVersions[propertyKey] != version)
            {
                return;
            }
            // Holds the result of the latest applied check, for any field.
            isValid = resultIsValid;
            if (!isValid)
            {
                _validationErrors[propertyKey] = validationErrors;
                RaiseErrorsChanged(propertyKey);
            }
            else if (_validationErrors.ContainsKey(propertyKey))
            {
                // A valid result only removes an entry and notifies when the key had errors, so
                // repeated valid input raises no ErrorsChanged.
                _validationErrors.Remove(propertyKey);
                RaiseErrorsChanged(propertyKey);
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        #region InotifyDataError Members

        private void RaiseErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {

            // The WPF binding infrastructure calls this method to get the validation errors. Just 
            // return the error information that you have in whatever form you have it in (this example 
            // uses a Dictionary, but you may change it to suit your implementation).

            if (string.IsNullOrEmpty(propertyName) || !this._validationErrors.ContainsKey(propertyName))
            {
                // An empty or unknown property name yields null, which the binding treats as
                // having no errors.
                return null;
            }
            return (_validationErrors[propertyName]);
        }

        /// <summary>
        /// True while any key has an entry, since valid results remove their key instead of storing
        /// an empty collection.
        /// </summary>
        public bool HasErrors => _validationErrors.Count > 0;

        #endregion
    }
}
