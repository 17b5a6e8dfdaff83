/*
 * Edits one password parameter as text, reading and writing the GsmValues entry whose
 * MarkForUserMode matches. Value passes input to ValidationText with the full int range and writes
 * it to the parameter only while ValidCollection marks it valid. Rejected text is held in _value,
 * so the field keeps showing it. RemoveValidate, IsValid and CheckOnWarning use the same
 * flag-and-warning scheme as the integer and string editors.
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
    public class PasswordEditorViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly MVVMSupport.IService _service;

        private string _title;
        private string _value;

        public int ShowIndex { get; set; }
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }

        public PasswordEditorViewModel(MVVMSupport.IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

            // One validity flag and a null warning list for Value, so as set here CheckOnWarning
            // returns false for it.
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
                // Re-reads the parameter on each get while valid; after a rejection it returns the
                // text the user entered.
                if (ValidCollection["Value"])
                {
                    _value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
                }
                return _value;
            }
            set
            {
                // The bounds passed are int.MinValue and int.MaxValue, the widest int range.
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
            // Re-validates the stored value by sending it through the setter.
            Value = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value.ToString();
        }

        /// <summary>
        /// Restores validity and removes any Value error, raising ErrorsChanged only if one
        /// existed.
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
        /// An empty or all-true ValidCollection counts as valid.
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
        /// Requires both a registered warning list containing message and an all-valid editor;
        /// anything else gives false.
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
        /// The label is taken from ValueName under the current culture name.
        /// </summary>
        public void UpdateTitles()
        {
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[System.Globalization.CultureInfo.CurrentCulture.Name];
        }
    }
}
