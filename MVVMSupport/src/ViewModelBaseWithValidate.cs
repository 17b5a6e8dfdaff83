using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MVVMSupport
{
    /// <summary>
    /// ViewModelBase с проверкой полей через IService (INotifyDataErrorInfo).
    /// ValidCollection хранит, верно ли каждое поле; ValidWarningCollection - сообщения,
    /// которые для поля считаются лишь предупреждением.
    /// </summary>
    public class ViewModelBaseWithValidate : ViewModelBase, INotifyDataErrorInfo
    {
        public bool isValid;

        public Dictionary<string, bool> ValidCollection { get; set; } = new Dictionary<string, bool>();

        public Dictionary<string, string[]> ValidWarningCollection { get; set; } = new Dictionary<string, string[]>();

        private Dictionary<string, ICollection<string>> _validationErrors = new Dictionary<string, ICollection<string>>();

        public Dictionary<string, ICollection<string>> ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                _validationErrors = value;
                OnPropertyChanged(nameof(ValidationErrors));
            }
        }

        /// <summary>
        /// Проверяет text сервисом; с границами min / max - их формой. Ошибки, все из которых
        /// есть в warningMessages, оставляют поле верным, но показываются.
        /// </summary>
        public void ValidationText(string text, string propertyKey, IService service, string[] warningMessages = null, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            ICollection<string> validationErrors;
            isValid = (minValue == int.MinValue && maxValue == int.MaxValue)
                ? service.ValidationText(text, out validationErrors)
                : service.ValidationText(text, out validationErrors, minValue, maxValue);
            if (!isValid)
            {
                _validationErrors[propertyKey] = validationErrors;
                bool isWarning = warningMessages != null && warningMessages.Length > 0
                    && validationErrors.All(err => warningMessages.Contains(err));
                ValidCollection[propertyKey] = isWarning;
                RaiseErrorsChanged(propertyKey);
            }
            else
            {
                ValidCollection[propertyKey] = true;
                if (_validationErrors.Remove(propertyKey))
                {
                    RaiseErrorsChanged(propertyKey);
                }
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !_validationErrors.ContainsKey(propertyName))
            {
                return null;
            }
            return _validationErrors[propertyName];
        }

        public bool HasErrors => _validationErrors.Count > 0;
    }
}
