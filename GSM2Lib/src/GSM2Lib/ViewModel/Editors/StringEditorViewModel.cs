/*
 * Edits one text parameter stored in the GsmValues entry whose MarkForUserMode matches. Value
 * validates input through ValidationText, writes it to the parameter only while ValidCollection
 * marks it valid, and otherwise keeps the rejected text in _value for display. The constructor
 * chooses the warning list for Value by the parameter's Header. CheckOnWarning reports a warning
 * only when that list holds the given message and the editor is valid.
 */
using ModulLib;
using Newtonsoft.Json;
using ResourcesLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GSM2Lib.ViewModel.Editors
{
    public class StringEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly MVVMSupport.IService _service;

        private string _title;
        private string _value;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }

        public StringEditorViewModel(MVVMSupport.IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

            // Starts valid, so the first get reads from the parameter.
            ValidCollection.Add("Value", true);
            //Имя оператора обязательное для заполнения
            if (_Param.Header == 35)
            {
                // With this list, CheckOnWarning("Value", Lang_ValidateNotEmpty) returns true
                // while the editor is valid. For any other header the list is null and it returns
                // false.
                ValidWarningCollection.Add("Value", new[]{ ResourcesLib.Properties.Resources.Lang_ValidateNotEmpty });
            }
            else
            {
                ValidWarningCollection.Add("Value", null);
            }
        }

        public int ShowIndex { get; set; }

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
                // Reads the parameter while valid; after a rejection it returns the stored
                // rejected text, so the user's input is not overwritten.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value;
            }
            set
            {
                // Validity is read back from ValidCollection right after this call; the int bounds
                // passed are the widest range.
                ValidationText(value, "Value", _service, ValidWarningCollection["Value"], int.MinValue, int.MaxValue);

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

        public void UpdateValidate()
        {
            // Sends the stored value back through the setter to re-run validation.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// Clears the Value error and flag, raising ErrorsChanged only when an error was present.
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
        /// Valid only if no flag in ValidCollection is false.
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
        /// Looks up the warning list for propertyName; an unknown name or a null list gives false.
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

        public void UpdateTitles()
        {
            // Title comes from ValueName for the current culture name.
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[System.Globalization.CultureInfo.CurrentCulture.Name];
        }
    }
}
