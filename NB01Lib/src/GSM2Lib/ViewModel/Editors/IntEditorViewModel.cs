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
    /// Класс представляет ViewModel для выбора числа (при отображении числа на дисплее GSM-модема)
    /// </summary>
    public class IntEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService serviceValidation;

        private bool _isAutoInfoNumberTime;

        /// <summary>
        /// Позиция вывод в списке объектов класса Parametr в классе ModulParam
        /// </summary>
        public int _MarkForUserMode { get; set; }

        /// <summary>
        /// внутренний класс выбранного пользователем параметра конфиг. настроек GSM-модема
        /// </summary>
        public Parametr _Param { get; set; }

        /// <summary>
        /// Класс конструктор
        /// </summary>
        /// <param name="service">обьект класса для работы проверирки вводимого во вьюмодел значения</param>
        /// <param name="isAutoInfoNumberTime">==1 - автоинформирование по дням</param>
        /// <param name="Param">параметр конфигурации ПУСД, выбранный пользователем</param>
        /// <param name="MarkForUserMode">позиция вывод в списке объектов класса Parametr в классе ModulParam</param>
        public IntEditorViewModel(IService service, bool isAutoInfoNumberTime, Parametr Param, int MarkForUserMode)
        {
            _isAutoInfoNumberTime = isAutoInfoNumberTime;
            serviceValidation = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
            // Value starts valid and has no warning messages, so CheckOnWarning never returns true
            // for it.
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

        /// <summary>
        /// These are the values of ComboBoxEditorViewModel.AutoInfoDayOrMonth that pick the range
        /// checked below.
        /// </summary>
        private const int everyDay = 1;
        private const int everyMonth = 2;
        string _value;
        /// <summary>
        /// Значение, предоставляемое пользователю для редактирования
        /// </summary>
        public string Value
        {
            get
            {
                // While the last input was valid, the text mirrors the model. After a rejected
                // input, it keeps showing the rejected text held in _value.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value;
            }
            set
            {
                string _valueСopy = value;
                // Input is cut to 25 characters before it is checked or stored.
                if (_valueСopy.Length > 25)
                {
                    _valueСopy = _valueСopy.Substring(0, 25);
                }

                if (_isAutoInfoNumberTime)
                {
                    // The daily mode allows 0..23 and the monthly mode allows 1..28. Any other
                    // mode runs no check, and the previous validity stays.
                    if (ComboBoxEditorViewModel.AutoInfoDayOrMonth == everyDay)
                        ValidationText(_valueСopy, "Value", serviceValidation, ValidWarningCollection["Value"], 0, 23);

                    if (ComboBoxEditorViewModel.AutoInfoDayOrMonth == everyMonth)
                        ValidationText(_valueСopy, "Value", serviceValidation, ValidWarningCollection["Value"], 1, 28);
                }
                else
                {
                    // In all other cases the bounds come from the parameter's own MinValue and
                    // MaxValue.
                    ValidationText(_valueСopy, "Value", serviceValidation, ValidWarningCollection["Value"], _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).MinValue, _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).MaxValue);
                }

                // Only accepted input reaches the model. Rejected text stays local, so the model
                // keeps its last accepted value.
                if (ValidCollection["Value"])
                {
                    _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = _valueСopy;
                }
                else
                {
                    _value = _valueСopy;
                }

                OnPropertyChanged("Value");
            }
        }

        private int showIndex;
        public int ShowIndex
        {
            get { return showIndex; }
            set { showIndex = value; }
        }


        /// <summary>
        /// реализация метода интерфейса для изменения параметра валидности
        /// </summary>
        public void UpdateValidate()
        {
            // Passing the stored value back through the setter re-runs the check, for example
            // after the day/month mode changes.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// реализация метода интерфейса для удаления параметра валидности
        /// </summary>
        public void RemoveValidate() 
        {
            // Forces the valid state and drops the error, raising ErrorsChanged so bound controls
            // stop showing it.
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
            // A message counts as a warning only if it is registered for the property and no
            // property is invalid. The converter colours such a message gold and everything else
            // red.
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
