/*
 * Edits a parameter that takes one of a fixed set of numbers, shown as a combo box of
 * culture-specific names. UpdateTitles rebuilds the name list and the name-to-number map from the
 * GsmValueFixed. UpdateValidate then selects the name whose number matches the stored value, and
 * SelectedItem writes the chosen number back. In auto-info mode, a selection also publishes its
 * number in the static AutoInfoDayOrMonth and makes a sibling integer editor in the parent
 * re-validate.
 */
using MVVMSupport;
using ModulLib;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace GSM2Lib.ViewModel.Editors
{
    public class ComboBoxEditorViewModel : ViewModelBaseWithValidate, IParamEditorVM
    {
        private string _title;
        public int ShowIndex { get; set; }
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
        
        private readonly IService serviceValidation;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }
        private ObservableCollection<string> _fixedValuesName = new ObservableCollection<string>();
        private Dictionary<string, int> _fixedValues = new Dictionary<string, int>();
        ParametrViewModel _Parent;
        bool _isAutoInfo;
        /// <summary>
        /// Static, so one number is shared by all instances; -1 is what selections outside
        /// auto-info mode store.
        /// </summary>
        public static int AutoInfoDayOrMonth = -1;

        public ComboBoxEditorViewModel(IService service, bool isAutoInfo, Parametr Param, int MarkForUserMode, ParametrViewModel parent)
        {
            serviceValidation = service;
            _isAutoInfo = isAutoInfo;
            if (_isAutoInfo)
            {
                // The parent is kept only in auto-info mode, the only path that reads it.
                _Parent = parent;
            }
            _Param = Param;
            _MarkForUserMode = MarkForUserMode;
            ValidCollection.Add("SelectedItem", true);
            ValidWarningCollection.Add("SelectedItem", null);
        }

        public ObservableCollection<string> FixedValuesName
        {
            get
            {
                return _fixedValuesName;
            }
            set
            {
                _fixedValuesName = value;
                OnPropertyChanged("FixedValuesName");
            }
        }

        public Dictionary<string, int> FixedValues
        {
            get
            {
                return _fixedValues;
            }
            set
            {
                _fixedValues = value;
                OnPropertyChanged("FixedValues");
            }
        }


        private string _selectedItem;
        public string SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                // A null selection, for example when no stored number matches, skips all of the
                // following, so the model is left unchanged.
                if (_selectedItem != null)
                {
                    if (_isAutoInfo)
                    {
                        // The static is set before the sibling re-validates, so that call sees the
                        // new selection's number; a name missing from FixedValues sets it to 0.
                        FixedValues.TryGetValue(_selectedItem, out AutoInfoDayOrMonth);
                        // Every control in the parent must have an IParamEditorVM as DataContext,
                        // since its header is read before the type test.
                        Control param = _Parent.Controls.FirstOrDefault(x => (x.DataContext as IParamEditorVM)._Param.Header == 61 && x.DataContext is IntEditorViewModel);
                        if (param != null)
                        {
                            (param.DataContext as IParamEditorVM).UpdateValidate();
                        }                        
                    }
                    else
                    {
                        AutoInfoDayOrMonth = -1;
                    }
                    (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)).Value = FixedValues[value]; 
                }
                OnPropertyChanged("SelectedItem");
            }
        }

        public void UpdateValidate()
        {
            // Reverse lookup from stored number to name, which needs UpdateTitles to have filled
            // FixedValues first. Example: with {"A": 1, "B": 2}, a stored 2 selects "B", while a
            // stored 3 finds no pair and yields a null name.
            SelectedItem = FixedValues.FirstOrDefault(x => x.Value == Convert.ToInt32((_Param.GsmValues.FirstOrDefault(y => y.MarkForUserMode == _MarkForUserMode)).Value)).Key;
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
            Title = _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName[CultureInfo.CurrentCulture.Name];
            // Both collections are cleared and refilled together so list entries and map keys hold
            // the same names; a repeated name would make Dictionary.Add throw.
            FixedValuesName.Clear();
            FixedValues.Clear();
            foreach (FixedValue fv in (_Param.GsmValues.FirstOrDefault(y => y.MarkForUserMode == _MarkForUserMode) as GsmValueFixed).FixedValues)
            {
                FixedValuesName.Add(fv.Name[CultureInfo.CurrentCulture.Name]);
                FixedValues.Add(fv.Name[CultureInfo.CurrentCulture.Name], Convert.ToInt32(fv.Value));
            }
        }
    }
}
