/*
 * Edits a bit-field parameter as a list of checkboxes, one BoolEditorForBitFieldViewModel per
 * BitValue in ShowIndex order. Each child reads and writes a single bit of the shared ulong Value
 * of the GsmValue chosen by the mark, so every write changes the number all siblings validate.
 * After a child writes, it raises OnUpdateOnMain. The parent handler then re-validates every child
 * against the new whole value and sets IsFieldValid, which shows the first failing child's first
 * message. UpdateTitles relabels the header and checkboxes for the current culture in the order
 * they were created.
 */
using MVVMSupport;
using ModulLib;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using System.Globalization;

namespace GSM2Lib.ViewModel.Editors
{
    public class BitFieldEditorViewModel : ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly IService _service;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }
        public ObservableCollection<BoolEditorForBitFieldViewModel> CheckBoxs { get; set; } = new ObservableCollection<BoolEditorForBitFieldViewModel>();

        public BitFieldEditorViewModel(IService service,
            Parametr Param,
            int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
            ValidCollection.Add("Value", true);
            FillFieldCollection();

        }
        /// <summary>
        /// Children are built in ShowIndex order, and UpdateTitles relies on that same order to
        /// relabel them by position.
        /// </summary>
        private void FillFieldCollection()
        {
            foreach (BitValue bv in (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBitField).BitValues.OrderBy(x => x.ShowIndex))
            {
                BoolEditorForBitFieldViewModel boolEditorForBitField = new BoolEditorForBitFieldViewModel(_Param, _service, bv.ShowIndex, bv.ValuableIndex, _MarkForUserMode);
                // The handler is attached only after the child is constructed, so the child's own
                // initial write in its constructor does not reach UpdateValid.
                boolEditorForBitField.OnUpdateOnMain += new BoolEditorForBitFieldViewModel.UpdateOnMain(UpdateValid);
                // A name missing for the current culture leaves the title null rather than
                // throwing.
                bv.Name.TryGetValue(CultureInfo.CurrentCulture.Name, out string name);
                boolEditorForBitField.Title = name;
                CheckBoxs.Add(boolEditorForBitField);
            }
        }

        private string _Header;
        public string Header
        {
            get
            {
                return _Header;
            }
            set
            {
                _Header = value;
                // Null or empty collapses the header row, which is what happens when the parameter
                // has no name for the current culture.
                if (string.IsNullOrEmpty(value))
                {
                    VisibilityHeader = Visibility.Collapsed;
                }
                else
                {
                    VisibilityHeader = Visibility.Visible;
                }
                OnPropertyChanged("Header");
            }
        }

        private Visibility _VisibilityHeader;
        public Visibility VisibilityHeader
        {
            get
            {
                return _VisibilityHeader;
            }
            set
            {
                _VisibilityHeader = value;
                OnPropertyChanged("VisibilityHeader");
            }
        }
        private string _ErrorContent;
        public string ErrorContent
        {
            get
            {
                return _ErrorContent;
            }
            set
            {
                _ErrorContent = value;
                OnPropertyChanged("ErrorContent");
            }
        }

        private bool _IsFieldValid;
        public bool IsFieldValid
        {
            get
            {
                return _IsFieldValid;
            }
            set
            {
                _IsFieldValid = value;
                if (value)
                {
                    ErrorContent = string.Empty;
                    ErrorVisibility = Visibility.Collapsed;
                }
                else
                {
                    // When invalid, the message comes from the first failing child; if that child
                    // has no non-empty first message under "Checked", ErrorContent keeps its
                    // previous text while the error area is still shown.
                    ErrorVisibility = Visibility.Visible;
                    BoolEditorForBitFieldViewModel bef = CheckBoxs.FirstOrDefault(x => !x.CheckValid());
                    if (bef != null)
                    {
                        bef.ValidationErrors.TryGetValue("Checked", out ICollection<string> errors);
                        if (errors != null && !string.IsNullOrEmpty(errors.First()))
                        {
                            ErrorContent = errors.First();
                        }
                    }
                }

                OnPropertyChanged("IsFieldValid");
            }
        }

        /// <summary>
        /// Every child is re-validated, not only the one that changed, because each validates the
        /// whole shared value that one write alters for all; IsFieldValid is set only after all
        /// updates.
        /// </summary>
        private void UpdateValid()
        {
            foreach (BoolEditorForBitFieldViewModel be in CheckBoxs)
            {
                be.Update();
            }
            IsFieldValid = CheckValid();
        }

        private Visibility _ErrorVisibility;
        public Visibility ErrorVisibility
        {
            get
            {
                return _ErrorVisibility;
            }
            set
            {
                _ErrorVisibility = value;
                OnPropertyChanged("ErrorVisibility");
            }
        }
        /// <summary>
        /// Checks all children without stopping early; the result is true only when none fails.
        /// </summary>
        private bool CheckValid()
        {
            bool valid = true;
            foreach (BoolEditorForBitFieldViewModel be in CheckBoxs)
            {
                if (!be.CheckValid())
                {
                    valid = false;
                }
            }
            return valid;
        }
        public int ShowIndex { get; set; }
        public void UpdateValidate()
        {
            UpdateValid();
        }
        /// <summary>
        /// Clears only the parent's error display; the children's flags stay as they were, so the
        /// next UpdateValid can report errors again.
        /// </summary>
        public void RemoveValidate()
        {
            IsFieldValid = true;
        }
        /// <summary>
        /// IsFieldValid starts false, so this reports false until UpdateValidate or RemoveValidate
        /// has run once.
        /// </summary>
        public bool IsValid()
        {
            return IsFieldValid;
        }
        public bool CheckOnWarning(string propertyName, string message)
        {
            return false;
        }

        public void UpdateTitles()
        {
            _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).ValueName.TryGetValue(CultureInfo.CurrentCulture.Name, out string header);
            Header = header;
            // Position i matches CheckBoxs because both loops order the same BitValues by
            // ShowIndex; the match holds only while the bit values are those the children were
            // built from.
            int i = 0;
            foreach (BitValue bv in (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBitField).BitValues.OrderBy(x => x.ShowIndex))
            {
                bv.Name.TryGetValue(CultureInfo.CurrentCulture.Name, out string name);
                CheckBoxs[i].Title = name;
                i++;
            }
        }
    }

    /// <summary>
    /// One checkbox for a single bit of a parameter's shared value; ValuableIndex is one-based, so
    /// bit ValuableIndex - 1 is read and written.
    /// </summary>
    public class BoolEditorForBitFieldViewModel : ViewModelBaseWithValidate
    {
        public delegate void UpdateOnMain();
        public event UpdateOnMain OnUpdateOnMain;

        private Parametr _Param;
        IService _service;
        public int ShowIndex { get; set; }
        public int ValuableIndex { get; set; }

        private int _MarkForUser;
        public BoolEditorForBitFieldViewModel(Parametr Param,
            IService service,
            int _ShowIndex,
            int _ValuableIndex,
            int MarkForUser)
        {
            ShowIndex = _ShowIndex;
            ValuableIndex = _ValuableIndex;
            _service = service;
            _Param = Param;
            _MarkForUser = MarkForUser;
            ValidCollection.Add("Checked", true);
            // Assigning through the setter writes the bit back with the state it already has,
            // leaving the value unchanged, but it validates the whole value once; no handler is
            // attached yet, so the parent is not told.
            Checked = IsBitSet(Convert.ToUInt64((_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUser)).Value), ValuableIndex - 1);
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
        public bool CheckValid()
        {
            bool valid = true;
            foreach (bool isValid in ValidCollection.Values)
            {
                if (!isValid)
                {
                    valid = false;
                    break;
                }
            }
            return valid;
        }
        /// <summary>
        /// Re-validates the current whole value under "Checked" and asks the view to reread the
        /// bit, since a sibling's write may have changed the number.
        /// </summary>
        public void Update()
        {
            this.ValidationText(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUser).Value.ToString(), "Checked", _service);
            OnPropertyChanged("Checked");
        }
        public bool Checked
        {
            get
            {
                // Value is read as a ulong, matching the setter, so all 64 bits can be tested.
                return IsBitSet(Convert.ToUInt64((_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUser)).Value), ValuableIndex - 1);
            }
            set
            {
                // The value is read fresh on every write because siblings change other bits of the
                // same number.
                ulong valueCheck = Convert.ToUInt64((_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUser)).Value);
                if (!value)
                {
                    // Example: ValuableIndex 3 gives mask 2^2 = 4; clearing turns 5 into 5 & ~4 =
                    // 1, and setting turns 1 into 1 | 4 = 5.
                    valueCheck &= ~Convert.ToUInt64(Math.Pow(2, ValuableIndex - 1));
                }
                else
                {
                    valueCheck |= Convert.ToUInt64(Math.Pow(2, ValuableIndex - 1));
                }
                (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUser)).Value = valueCheck;
                // Validation runs after the model is written and before the parent is notified, so
                // the parent's UpdateValid sees this write's result.
                this.ValidationText(valueCheck.ToString(), "Checked", _service);
                OnPropertyChanged("Checked");
                if (OnUpdateOnMain != null)
                {
                    OnUpdateOnMain();
                }
            }
        }


        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private List<string> _disabledIfIChecked = new List<string>();
        /// <summary>
        /// Replacing the list raises a change notice, but adding to or removing from the List
        /// itself does not.
        /// </summary>
        public List<string> DisabledIfIChecked
        {
            get
            {
                return _disabledIfIChecked;
            }
            set
            {
                _disabledIfIChecked = value;
                OnPropertyChanged("DisabledIfIChecked");
            }
        }

        /// <summary>
        /// pos is zero-based, 0 to 63.
        /// </summary>
        private bool IsBitSet(ulong b, int pos)
        {
            // Example: pos 2 gives mask 4, so b = 5 (binary 101) reports true and b = 1 reports
            // false.
            return (b & (1UL << pos)) != 0;
        }
    }
}
