/*
 * Edits one parameter value that packs two 4-bit choices: bits 0–3 hold the network selection and
 * bits 4–7 the frequency rate. Each getter reads the GsmValues entry whose MarkForUserMode
 * matches, decodes its nibble with GetBitFrame and returns the matching DictVM from NetWorks or
 * Frequs. Each setter re-reads the other field through its getter and writes both back as one
 * number. UpdateTitles relabels the options from the parameter's fixed values, and UpdateValidate
 * pushes the stored value back through both setters. IsValid always returns true and
 * CheckOnWarning always false.
 */
using ModulLib;
using Newtonsoft.Json;
using ResourcesLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GSM2Lib.ViewModel.Editors
{
    public class Gsm2ModuleWorkViewModel: MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        private readonly MVVMSupport.IService _service;
        private string _titleNetWork;
        private string _titleFrequencyRate;
        public int _MarkForUserMode { get; set; }
        public Parametr _Param { get; set; }

        public ObservableCollection<DictVM> NetWorks { get; set; } = new ObservableCollection<DictVM>();
        public ObservableCollection<DictVM> Frequs { get; set; } = new ObservableCollection<DictVM>();

        private ObservableCollection<string> _fixedValuesNetWorkName = new ObservableCollection<string>();
        private Dictionary<string, int> _fixedValuesNetWork = new Dictionary<string, int>();
        private ObservableCollection<string> _fixedValuesFrequencyRateName = new ObservableCollection<string>();
        private Dictionary<string, int> _fixedValuesFrequencyRate = new Dictionary<string, int>();

        public Gsm2ModuleWorkViewModel(MVVMSupport.IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;
        }

        public string TitleNetWork
        {
            get { return _titleNetWork; }
            set
            {
                _titleNetWork = value;
                OnPropertyChanged("TitleNetWork");
            }
        }

        public string TitleFrequencyRate
        {
            get { return _titleFrequencyRate; }
            set
            {
                _titleFrequencyRate = value;
                OnPropertyChanged("TitleFrequencyRate");
            }
        }

        public DictVM SelectedItemNetWork
        {
            get
            {
                // Example: a stored value of 35 is 0x23, so the network field is 35 & 0xF = 3.
                // Returns null when no NetWorks entry has that value.
                uint temp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

                uint ret = GetBitFrame(temp, 0, 4);

                return NetWorks.FirstOrDefault(x => x.Value == ret);
            }
            set
            {
                // Rebuilds the value from scratch, so only bits 0–7 survive a write. With the
                // frequency rate currently 2 and a new network of 3, the result is (2 << 4) | 3 =
                // 35. The frequency getter must find a Frequs entry and value must be non-null, or
                // this throws.
                int retPrevious = 0;
                int ret = -1;
                ret = value.Value;

                int retFreq = SelectedItemFrequencyRate.Value;
                retFreq <<= 4;

                retPrevious |= retFreq;
                retPrevious |= ret;

                _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = retPrevious;

                OnPropertyChanged("SelectedItemNetWork");
            }
        }

        public DictVM SelectedItemFrequencyRate
        {
            get
            {
                uint temp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

                // Bits 4–7: for a stored 35, (35 >> 4) & 0xF = 2.
                uint ret = GetBitFrame(temp, 4, 4);
                return Frequs.FirstOrDefault(x => x.Value == ret);
            }
            set
            {
                int retPrevious = 0;
                int ret = -1;
                ret = value.Value;

                // Mirrors the network setter: the network nibble is read back and kept in bits 0–3
                // while the new rate is shifted into bits 4–7. For example, network 3 with rate 5
                // writes (5 << 4) | 3 = 83.
                int retNetWork = SelectedItemNetWork.Value;

                ret <<= 4;
                retPrevious |= retNetWork;
                retPrevious |= ret;

                _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = retPrevious;

                OnPropertyChanged("SelectedItemFrequencyRate");
            }
        }

        public ObservableCollection<string> FixedValuesNetWorkName
        {
            get { return _fixedValuesNetWorkName; }
            set
            {
                _fixedValuesNetWorkName = value;
                OnPropertyChanged("FixedValuesNetWorkName");
            }
        }

        public Dictionary<string, int> FixedValuesNetWork
        {
            get { return _fixedValuesNetWork; }
            set
            {
                _fixedValuesNetWork = value;
                OnPropertyChanged("FixedValuesNetWork");
            }
        }

        public ObservableCollection<string> FixedValuesFrequencyRateName
        {
            get { return _fixedValuesFrequencyRateName; }
            set
            {
                _fixedValuesFrequencyRateName = value;
                OnPropertyChanged("FixedValuesFrequencyRateName");
            }
        }

        public Dictionary<string, int> FixedValuesFrequencyRate
        {
            get { return _fixedValuesFrequencyRate; }
            set
            {
                _fixedValuesFrequencyRate = value;
                OnPropertyChanged("FixedValuesFrequencyRate");
            }
        }

        /// <summary>
        /// Decodes both fields and assigns them through the setters, which rewrite the stored value
        /// in packed form and raise PropertyChanged so bound selectors refresh. The value is read
        /// again before the second field, after the first setter has written it.
        /// </summary>
        public void UpdateValidate()
        {
            uint temp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

            uint ret = GetBitFrame(temp, 0, 4);
            SelectedItemNetWork = NetWorks.FirstOrDefault(x => x.Value == ret);

            temp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

            ret = GetBitFrame(temp, 4, 4);
            SelectedItemFrequencyRate = Frequs.FirstOrDefault(x => x.Value == ret);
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

        /// <summary>
        /// Получить часть бита для отображения
        /// </summary>
        /// <param name="source">Исходный</param>
        /// <param name="position">Позиция</param>
        /// <param name="length">Длина</param>
        /// <returns></returns>
        public static uint GetBitFrame(uint source, int position, int length)
        {
            // Shifts the field down to bit 0 and keeps its low length bits; for length 4 the mask
            // is 0xFFFFFFFF >> 28 = 0xF. Works for lengths 1 to 32.
            return (source >> position) & (0xFFFFFFFF >> (32 - length)); ;
        }

        /// <summary>
        /// Only renames entries already present in NetWorks and Frequs; it adds none.
        /// </summary>
        public void UpdateTitles()
        {
            TitleNetWork = ResourcesLib.Properties.Resources.Lang_ConnChannel;
            TitleFrequencyRate = ResourcesLib.Properties.Resources.LangNB_IoT_FrequencyRate;

            // The parameter's value entry must be a GsmValueFixed. The first eight fixed values
            // label network options and every later one labels a frequency-rate option, each
            // matched to a DictVM by numeric value.
            List<FixedValue> fixedValues = (_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode) as GsmValueFixed).FixedValues;

            for (int i = 0; i < 8; ++i)
            {
                // Each label is the fixed value's Name for the current culture name; a value with
                // no matching DictVM throws here.
                NetWorks.FirstOrDefault(x => x.Value == Convert.ToInt16(fixedValues[i].Value)).Key = fixedValues[i].Name[CultureInfo.CurrentCulture.Name].ToString();
            }

            for (int i = 8; i < fixedValues.Count; ++i)
            {
                Frequs.FirstOrDefault(x => x.Value == Convert.ToInt16(fixedValues[i].Value)).Key = fixedValues[i].Name[CultureInfo.CurrentCulture.Name].ToString();
            }
        }
    }
}
