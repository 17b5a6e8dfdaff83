/*
 * Edits one numeric parameter value held in the GsmValues entry whose MarkForUserMode matches, and
 * validates typed text before it reaches the parameter. Accepted text is written straight into
 * that entry. Rejected text is kept only in _value, so the box keeps showing what the user typed.
 * For auto-info time fields the allowed range follows ComboBoxEditorViewModel.AutoInfoDayOrMonth;
 * otherwise it is the entry's own MinValue and MaxValue.
 */
using ModulLib;
using Newtonsoft.Json;
using ResourcesLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GSM2Lib.ViewModel.Editors
{
    public class IntEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly MVVMSupport.IService serviceValidation;

        /// <summary>
        /// When true, Value checks against the everyDay or everyMonth range instead of the entry's
        /// bounds.
        /// </summary>
        private bool _isAutoInfoNumberTime;

        private string _title;
        /// <summary>
        /// Codes compared with ComboBoxEditorViewModel.AutoInfoDayOrMonth.
        /// </summary>
        private const int everyDay = 1;
        private const int everyMonth = 2;
        private string _value;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }
        public IntEditorViewModel(MVVMSupport.IService service, bool isAutoInfoNumberTime, Parametr Param, int MarkForUserMode)
        {
            _isAutoInfoNumberTime = isAutoInfoNumberTime;
            serviceValidation = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

            // A single validity flag and a null warning list for Value; IsValid and CheckOnWarning
            // read these.
            ValidCollection.Add("Value", true);
            ValidWarningCollection.Add("Value", null);
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Value
        {
            get
            {
                // While the last input was valid, the text is re-read from the parameter on every
                // get. After a rejection the rejected text is returned instead.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value;
            }
            set
            {
                string temp = value;
                // ValidationText records its outcome in ValidCollection, which the branch below
                // reads. When AutoInfoDayOrMonth is 1 the range is 0–23, and when it is 2 the
                // range is 1–28. For any other code no check runs and the previous validity
                // stands.
                if (_isAutoInfoNumberTime)
                {
                    if (ComboBoxEditorViewModel.AutoInfoDayOrMonth == everyDay)
                    {
                        ValidationText(temp, "Value", serviceValidation, ValidWarningCollection["Value"], 0, 23);
                    }
                    if (ComboBoxEditorViewModel.AutoInfoDayOrMonth == everyMonth)
                    {
                        ValidationText(temp, "Value", serviceValidation, ValidWarningCollection["Value"], 1, 28);
                    }
                }
                else
                {
                    ValidationText(temp, "Value", serviceValidation, ValidWarningCollection["Value"], _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).MinValue, _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).MaxValue);
                }

                // Only valid text reaches the parameter, stored as the string itself.
                if (ValidCollection["Value"])
                {
                    _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = temp;
                }
                else
                {
                    _value = temp;
                }
                OnPropertyChanged("Value");
            }
        }

        public int ShowIndex { get; set; }

        public void UpdateValidate()
        {
            // Sends the stored value back through the setter so it is checked against the current
            // range, for example after AutoInfoDayOrMonth changes.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// Marks Value valid again and clears its errors, raising ErrorsChanged only when there was
        /// an error to remove.
        /// </summary>
        public void RemoveValidate()
        {
            ValidCollection["Value"] = true;
            if (ValidationErrors.ContainsKey("Value"))
            {
                ValidationErrors.Remove("Value");
                RaiseErrorsChanged("Value");
            }
        }

        /// <summary>
        /// True when every flag in ValidCollection is true; here that is the single Value flag.
        /// </summary>
        public bool IsValid()
        {
            bool ret = true;
            foreach (var item in ValidCollection.Values)
            {
                if (!item)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when message is in the warning list registered for propertyName and the editor
        /// is valid. With the null list set in the constructor it returns false for Value.
        /// </summary>
        public bool CheckOnWarning(string propertyName, string message)
        {
            string[] temp;
            if (ValidWarningCollection.TryGetValue(propertyName, out temp))
            {
                if (temp != null)
                {
                    if (temp.Contains(message) && IsValid())
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Reads the label for the current culture name from the entry's ValueName.
        /// </summary>
        public void UpdateTitles()
        {
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[System.Globalization.CultureInfo.CurrentCulture.Name];
        }
    }
}
