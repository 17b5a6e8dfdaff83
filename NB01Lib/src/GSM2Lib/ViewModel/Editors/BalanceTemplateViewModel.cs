/*
 * Edits the two text values of a balance-template parameter: the plus value at TemplateValues
 * index 0 and the minus value at index 1, each checked by its own IService. Both properties write
 * through to the GsmValue whose MarkForUserMode equals _MarkForUserMode while their validity flag
 * holds. Otherwise they keep the rejected text in a local field so the view still shows it.
 * UpdateTitles fills the two captions from culture-keyed names, and UpdateValidate pushes the
 * stored values back through the setters to run validation again.
 */
using MVVMSupport;
using ModulLib;
using System.Linq;
using System.Globalization;

namespace GSM2Lib.ViewModel.Editors
{
    public class BalanceTemplateViewModel : ViewModelBaseWithValidate, IParamEditorVM
    {
        /// <summary>
        /// Selects which of the parameter's GsmValues this editor works on; every read and write
        /// below looks up the first value with this mark, which must be a GsmValueBalanceTemplate.
        /// </summary>
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }

        public BalanceTemplateViewModel(IService servicePlus,
            IService serviceMinus,
            Parametr Param,
            int MarkForUserMode)
        {
            _servicePlus = servicePlus;
            _serviceMinus = serviceMinus;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
            // Both keys start valid, so the getters read straight from the model until a setter
            // records a failure.
            ValidCollection.Add("ValuePlus", true);
            ValidCollection.Add("ValueMinus", true);
            ValidWarningCollection.Add("ValuePlus", null);
            ValidWarningCollection.Add("ValueMinus", null);
        }

        public int ShowIndex { get; set; }

        private readonly IService _servicePlus;
        private readonly IService _serviceMinus;

        private string _titlePlus;
        private string _titleMinus;

        public string TitlePlus
        {
            get { return _titlePlus; }
            set
            {
                _titlePlus = value;
                OnPropertyChanged("TitlePlus");
            }
        }

        public string TitleMinus
        {
            get { return _titleMinus; }
            set
            {
                _titleMinus = value;
                OnPropertyChanged("TitleMinus");
            }
        }

        private string _valueMinus;
        public string ValueMinus
        {
            get
            {
                // While valid, the model is the source and the field only caches it; while
                // invalid, the field holds the last rejected text, so the getter returns that
                // instead of the model's older value.
                if (ValidCollection["ValueMinus"])
                {
                    _valueMinus = (
                  _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)
                  as GsmValueBalanceTemplate).TemplateValues[1];
                }
                return _valueMinus;
            }
            set
            {
                // Validation runs first and the flag is read after it, so whatever ValidationText
                // records for this key decides whether the text reaches the model or stays local.
                ValidationText(value, "ValueMinus", _serviceMinus);
                if (ValidCollection["ValueMinus"])
                {
                    (
                   _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)
                   as GsmValueBalanceTemplate).TemplateValues[1] = value;
                }
                else
                {
                    _valueMinus = value;
                }
                OnPropertyChanged("ValueMinus");
            }
        }
        private string _valuePlus;
        public string ValuePlus
        {
            get
            {
                if (ValidCollection["ValuePlus"])
                {
                    _valuePlus = (
                  _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)
                  as GsmValueBalanceTemplate).TemplateValues[0];
                }
                return _valuePlus;
            }
            set
            {
                // Same order as ValueMinus: validate with the plus service, then write index 0
                // only if the flag still holds.
                ValidationText(value, "ValuePlus", _servicePlus);
                if (ValidCollection["ValuePlus"])
                {
                    (
                    _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode)
                    as GsmValueBalanceTemplate).TemplateValues[0] = value;
                }
                else
                {
                    _valuePlus = value;
                }
                OnPropertyChanged("ValuePlus");
            }
        }

        public void UpdateValidate()
        {
            // Assigning through the setters rather than the fields makes each stored value pass
            // validation again, plus before minus.
            ValuePlus = (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBalanceTemplate).TemplateValues[0];
            ValueMinus = (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBalanceTemplate).TemplateValues[1];
        }

        public void RemoveValidate()
        {
            // Flags are reset and errors dropped per key; ErrorsChanged is raised only for a key
            // that had an entry, so bindings are not told of unchanged state.
            ValidCollection["ValuePlus"] = true;
            if (ValidationErrors.ContainsKey("ValuePlus"))
            {
                ValidationErrors.Remove("ValuePlus");
                RaiseErrorsChanged("ValuePlus");
            }

            ValidCollection["ValueMinus"] = true;
            if (ValidationErrors.ContainsKey("ValueMinus"))
            {
                ValidationErrors.Remove("ValueMinus");
                RaiseErrorsChanged("ValueMinus");
            }
        }

        /// <summary>
        /// Valid only if every flag in ValidCollection is true, stopping at the first false one.
        /// </summary>
        public bool IsValid()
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
        public bool CheckOnWarning(string propertyName, string message)
        {
            return false;
        }

        public void UpdateTitles()
        {
            // Names are looked up by the current culture's name, such as "de-DE"; index 0 titles
            // the plus field and index 1 the minus field.
            TitlePlus = (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBalanceTemplate).TemplateNames[0][CultureInfo.CurrentCulture.Name];
            TitleMinus = (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueBalanceTemplate).TemplateNames[1][CultureInfo.CurrentCulture.Name];
        }
    }
}
