using System;
using System.Collections.Generic;
using System.Linq;
using MVVMSupport;
using ModulLib;
using ResourcesLib;
using MyLogger;

namespace GSM2Lib.ViewModel.Editors
{
    /// <summary>
    /// Класс представляет ViewModel для отображения пароля на GSM-модем
    /// </summary>
     public class PasswordEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService _service;

        public int ShowIndex { get; set; }
        /// <summary>
        /// Позиция вывод в списке объектов класса Parametr в классе ModulParam
        /// </summary>
         public int _MarkForUserMode { get; set; }

        /// <summary>
         /// внутренний класс выбранного пользователем параметра конфиг. настроек GSM-модема
        /// </summary>
        public Parametr _Param { get; set; }


        public PasswordEditorViewModel(IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
            // Value starts valid and has no warning messages, so every message is shown as an
            // error.
            ValidCollection.Add("Value", true);
            ValidWarningCollection.Add("Value", null);
        }
        string _title;

        /// <summary>
        /// Наименование параметра
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }

        }
        string _value;
        /// <summary>
        /// Значение, предоставляемое пользователю для редактирования
        /// </summary>
        public string Value
        {
            get
            {
                // While valid, the text mirrors the stored value. After a rejected input, the
                // rejected text is shown instead so it can be corrected.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value; ;
            }
            set
            {

                // The full int range is passed as bounds, so what is accepted depends only on the
                // service given to the constructor.
                ValidationText(value, "Value", _service, ValidWarningCollection["Value"], int.MinValue, int.MaxValue);
                // Only accepted input is written to the parameter. Rejected input is kept in
                // _value.
                if (ValidCollection["Value"])
                {
                    _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = value;
                }
                else
                {
                    _value = value;
                }

                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// реализация метода интерфейса для изменения параметра валидности
        /// </summary>
        public void UpdateValidate()
        {
            // Re-validates the stored value by passing it through the setter.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// реализация метода интерфейса для удаления параметра валидности
        /// </summary>
        public void RemoveValidate()
        {
            // Resets to valid and clears the error, raising ErrorsChanged so bound controls stop
            // showing it.
            ValidCollection["Value"] = true;
            if (ValidationErrors.ContainsKey("Value"))
            {
                ValidationErrors.Remove("Value");
                RaiseErrorsChanged("Value");
            }
        }

        /// <summary>
        /// реализация метода проверки значения параметра на валидность
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            bool isValid = true;
            foreach (var valid in ValidCollection.Values)
            {
                if (!valid)
                {
                    isValid = false;
                    break;
                }
            }
            return isValid;

        }
        /// <summary>
        /// реализация метода интерфейса для проверки параметра валидности
        /// </summary>
        public bool CheckOnWarning(string propertyName, string message)
        {
            string[] propertyWarningMessages;
            // A message is a warning only if it is listed for the property and nothing is invalid.
            // The list is null here, so the result is always false.
            if (ValidWarningCollection.TryGetValue(propertyName, out propertyWarningMessages))
                return propertyWarningMessages != null
                    ? (propertyWarningMessages.Contains(message) && IsValid())
                    : false;
            else return false;
        }

        /// <summary>
        /// реализация метода инициализации свойства Title из не реактивных ресурсов в ViewModel при их изменении
        /// </summary>
        public void UpdateTitles()
        {
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[System.Globalization.CultureInfo.CurrentCulture.Name];

        }

    }
}
