using System;
using System.Collections.Generic;
using System.Linq;
using MVVMSupport;
using ModulLib;
using ResourcesLib.Properties;
using MyLogger;

namespace GSM2Lib.ViewModel.Editors
{
    /// <summary>
    /// Класс представляет ViewModel для ввода числа в текстовое поле( на дисплее GSM-модема отображается определённое строковое значение, соответствующее введённому числу)
    /// </summary>
    public class StringEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService _service;

        /// <summary>
        /// Позиция вывод в списке объектов класса Parametr в классе ModulParam
        /// </summary>
        public int _MarkForUserMode { get; set; }

        /// <summary>
        /// внутренний класс выбранного пользователем параметра конфиг. настроек GSM-модема
        /// </summary>
        public Parametr _Param { get; set; }

        public StringEditorViewModel(IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

            ValidCollection.Add("Value", true);
            // For header 35 the not-empty message is registered as a warning. The converter then
            // shows it in gold rather than red, as long as IsValid is true.
            if (_Param.Header == 35)
            {
                ValidWarningCollection.Add("Value", new string[] { Resources.Lang_ValidateNotEmpty });
            }
            else
            {
                ValidWarningCollection.Add("Value", null);
            }
        }

        private int showIndex;
        public int ShowIndex
        {
            get { return showIndex; }
            set { showIndex = value; }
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
                // rejected text held in _value is shown.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value;
            }
            set
            {
                // The full int range is passed as bounds, so what is accepted depends only on the
                // service given to the constructor.
                ValidationText(value, "Value", _service, ValidWarningCollection["Value"], int.MinValue, int.MaxValue);
                // Only accepted input reaches the parameter. Rejected text stays in _value, so the
                // model keeps its last accepted value.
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
            // Re-runs the check on the stored value by passing it through the setter.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// реализация метода интерфейса для удаления параметра валидности
        /// </summary>
        public void RemoveValidate()
        {
            // Forces the valid state and removes the error, raising ErrorsChanged so bound
            // controls stop showing it.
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
            // Returns true only for a message listed for the property while no property is
            // invalid. This is what lets the header 35 message show in gold.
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
