/*
 * Edits an on/off parameter as a checkbox: checking stores 1 in the GsmValue chosen by the mark
 * and unchecking stores 255. UpdateValidate reads the stored byte back into Checked, UpdateTitles
 * sets the caption, and the editor reports itself always valid and never warns.
 */
using MVVMSupport;
using ModulLib;
using System.Windows;
using System.Linq;
using System;
using System.Globalization;

namespace GSM2Lib.ViewModel.Editors
{
    public class BoolEditorViewModel : ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService _service;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }

        public BoolEditorViewModel(IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
            // The flags are seeded for the base class, but nothing here changes them.
            ValidCollection.Add("Checked", true);
            ValidWarningCollection.Add("Checked", null);
        }

        private string _title;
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

        private bool _checked;
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
                // The view's state and the stored value are written together; only 1 means on.
                if (value)
                {
                    (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)).Value = 1;
                }
                else
                {
                    (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)).Value = 255;
                }
                OnPropertyChanged("Checked");
            }

        }

        public int ShowIndex { get; set; }
        public void UpdateValidate()
        {
            // Any stored number other than 1, including 0, counts as off, and the setter then
            // rewrites it as 255; Convert.ToByte needs the value to lie in 0 to 255.
            if (Convert.ToByte((_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)).Value) == 1)
            {
                Checked = true;
            }
            else
            {
                Checked = false;
            }
        }
        public void RemoveValidate()
        {

        }
        public bool IsValid()
        {
            return true;
        }
        public bool CheckOnWarning(string propertyName, string message)
        {
            return false;
        }

        public void UpdateTitles()
        {
            // The caption is looked up by the current culture's name in the value's ValueName.
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[CultureInfo.CurrentCulture.Name];
        }
    }
}
