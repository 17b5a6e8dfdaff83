using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MVVMSupport;
using ModulLib;
using ResourcesLib.Properties;
using MyLogger;

namespace GSM2Lib.ViewModel.Editors
{
    /// <summary>
    /// Класс представляет ViewModel для редактирования конфигурации NB-IoT
    /// </summary>
    public class Gsm2ModuleWorkViewModel : MVVMSupport.ViewModelBaseWithValidate, IParamEditorVM
    {
        /// <summary>
        /// Edits one parameter value that packs two choices. Bits 0-3 hold the network type and
        /// bits 4-7 hold the frequency band. Both are picked from the lists that UpdateTitles
        /// fills.
        /// </summary>
        private readonly IService _service;

        /// <summary>
        /// Позиция вывод в списке объектов класса Parametr в классе ModulParam
        /// </summary>
        public int _MarkForUserMode { get; set; }

        /// <summary>
        /// внутренний класс выбранного пользователем параметра конфиг. настроек GSM-модема
        /// </summary>
        public Parametr _Param { get; set; }


        public Gsm2ModuleWorkViewModel(IService service, Parametr Param, int MarkForUserMode)
        {
            _service = service;
            _MarkForUserMode = MarkForUserMode;
            _Param = Param;

        }

        #region Свойства
        /// <summary>
        /// Наименование типа сети
        /// </summary>
        string _titleNetWork;

        /// <summary>
        /// Наименование диапазона
        /// </summary>
        string _titleFrequencyRate;

        /// <summary>
        /// Наименование типа сети
        /// </summary>
        public string TitleNetWork
        {
            get
            {
                 return _titleNetWork;
            }
            set
            {
                _titleNetWork = value;
                OnPropertyChanged("TitleNetWork");
            }

        }

        /// <summary>
        /// Наименование диапазона
        /// </summary>
        public string TitleFrequencyRate
        {
            get
            {
                return _titleFrequencyRate;
            }
            set
            {
                _titleFrequencyRate = value;
                OnPropertyChanged("TitleFrequencyRate");
            }

        }

        string _selectedItemNetWork;
        /// <summary>
        /// Выбранный пользователем элемент типа сети
        /// </summary>
        public string SelectedItemNetWork
        {
            get
            {
                // The parameter must contain a value with this MarkForUserMode, otherwise
                // FirstOrDefault gives null and this line throws. The stored value must also be a
                // non-negative number for Convert.ToUInt32.
                uint tmp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

                // The low four bits are the network type: a stored 0x32 (50) yields 2.
                uint SelectedValue = (uint)Gsm2ModuleWorkViewModel.GetBitFrame(tmp, 0, 4);

                // A code with no matching name gives a default pair with a null key, so an empty
                // string is returned.
                string result = FixedValuesNetWork.Where(kvp => kvp.Value == SelectedValue).FirstOrDefault().Key;

                return result ?? string.Empty;

            }
            set
            {
                int Value = -1;
                int Value2 = -1;
                // A name that is not in the dictionary leaves the out value at 0, so it is packed
                // as 0.
                FixedValuesNetWork.TryGetValue(value, out Value);
                // The current band is read back from the stored value, so changing the network
                // keeps the band already chosen.
                FixedValuesFrequencyRate.TryGetValue(SelectedItemFrequencyRate, out Value2);
                // Network 2 with band 3 packs as 2 | (3 << 4) = 0x32 = 50.
                Value2 = Value2 << 4;
                Value = Value | Value2;
                _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = Value;
                OnPropertyChanged("SelectedItemNetWork");
            }
        }

        string _selectedItemFrequencyRate;
        /// <summary>
        /// Выбранный пользователем элемент диапазона
        /// </summary>
        public string SelectedItemFrequencyRate
        {

            get
            {
                uint tmp = Convert.ToUInt32(_Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value);

                // Bits 4-7 are the band: a stored 0x32 yields 3.
                uint SelectedValue = (uint)Gsm2ModuleWorkViewModel.GetBitFrame(tmp, 4, 4);

                string result = FixedValuesFrequencyRate.Where(kvp => kvp.Value == SelectedValue).FirstOrDefault().Key;

                return result ?? string.Empty;
            }
            set
            {
                int Value = -1;
                int Value2 = -1;
                // This mirrors the network setter: the current network is kept while the band
                // changes.
                FixedValuesNetWork.TryGetValue(SelectedItemNetWork, out Value);
                FixedValuesFrequencyRate.TryGetValue(value, out Value2);
                Value2 = Value2 << 4;
                Value = Value | Value2;


                _Param.GsmValues.FirstOrDefault(x => x.MarkForUserMode == _MarkForUserMode).Value = Value;
                OnPropertyChanged("SelectedItemFrequencyRate");
            }
        }

        /// <summary>
        /// Значения, предоставляемые пользователю для выбора варианта типа сети
        /// </summary>
        private ObservableCollection<string> _fixedValuesNetWorkName = new ObservableCollection<string>();

        /// <summary>
        /// Значения, предоставляемые пользователю для выбора варианта типа сети
        /// </summary>
        private Dictionary<string, int> _fixedValuesNetWork = new Dictionary<string, int>();

        /// <summary>
        /// Значения, предоставляемые пользователю для выбора варианта типа сети
        /// </summary>
        public ObservableCollection<string> FixedValuesNetWorkName
        {
            get
            {
                return _fixedValuesNetWorkName;
            }
            set
            {
                _fixedValuesNetWorkName = value;
                OnPropertyChanged("FixedValuesNetWorkName");
            }
        }

        /// <summary>
        /// Значения, предоставляемые пользователю для выбора варианта типа сети
        /// </summary>
        public Dictionary<string, int> FixedValuesNetWork
        {
            get
            {
                return _fixedValuesNetWork;
            }
            set
            {
                _fixedValuesNetWork = value;
                OnPropertyChanged("FixedValuesNetWork");
            }

        }

        /// <summary>
        /// Варианты, предоставляемые пользователю для выбора диапазона
        /// </summary>
        private ObservableCollection<string> _fixedValuesFrequencyRateName = new ObservableCollection<string>();

        /// <summary>
        /// Варианты, предоставляемые пользователю для выбора диапазона
        /// </summary>
        private Dictionary<string, int> _fixedValuesFrequencyRate = new Dictionary<string, int>();

        /// <summary>
        /// Варианты, предоставляемые пользователю для выбора диапазона
        /// </summary>
        public ObservableCollection<string> FixedValuesFrequencyRateName
        {
            get
            {
                return _fixedValuesFrequencyRateName;
            }
            set
            {
                _fixedValuesFrequencyRateName = value;
                OnPropertyChanged("FixedValuesFrequencyRateName");
            }
        }

        /// <summary>
        /// Варианты, предоставляемые пользователю для выбора диапазона
        /// </summary>
        public Dictionary<string, int> FixedValuesFrequencyRate
        {
            get
            {
                return _fixedValuesFrequencyRate;
            }
            set
            {
                _fixedValuesFrequencyRate = value;
                OnPropertyChanged("FixedValuesFrequencyRate");
            }
        }

        #endregion

        /// <summary>
        /// реализация метода интерфейса для изменения параметра валидности
        /// </summary>
        public void UpdateValidate()
        {
        }
        /// <summary>
        /// реализация метода интерфейса для удаления параметра валидности
        /// </summary>
        public void RemoveValidate()
        {
        }
        /// <summary>
        /// реализация метода проверки значения параметра на валидность
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // This editor keeps no validation state. It always reports valid and never a warning.
            return true;
        }
        /// <summary>
        /// реализация метода интерфейса для проверки параметра валидности
        /// </summary>
        public bool CheckOnWarning(string propertyName, string message)
        {
            return false;
        }

        // получение значения поля из значения параметра
        public static uint GetBitFrame(uint source, int position, int length)
        {
            // length must be 1..32. The mask keeps the low length bits (length 4 gives 0xF), so
            // GetBitFrame(0x32, 4, 4) = 3.
            uint result = (source >> position) & (uint.MaxValue >> (32 - length));

            return result;
        }

        /// <summary>
        /// Both selections read their names from the dictionaries filled here, and those
        /// dictionaries start empty.
        /// </summary>
        public void UpdateTitles()
        {
            TitleNetWork = Resources.Lang_ConnChannel;
            TitleFrequencyRate = Resources.LangNB_IoT_FrequencyRate;


            // Clearing first lets this run again after a language change, because Dictionary.Add
            // throws on a name already present.
            FixedValuesNetWorkName.Clear();
            FixedValuesNetWork.Clear();
            // The network types come first, from value 0; the bands follow, again from value 0
            // (GSM II lists eight network types, GSM IV four).
            List<FixedValue> fixedValue = (_Param.GsmValues.FirstOrDefault(y => y.MarkForUserMode == _MarkForUserMode) as GsmValueFixed).FixedValues;
            int bands = fixedValue.FindIndex(1, x => x.Value == 0);

            for (int i = 0; i < bands; i++)
            {
                FixedValuesNetWorkName.Add(fixedValue[i].Name[System.Globalization.CultureInfo.CurrentCulture.Name].ToString());
                // Names looked up by the current culture name become the keys, so they must be
                // unique within each group.
                FixedValuesNetWork.Add(fixedValue[i].Name[System.Globalization.CultureInfo.CurrentCulture.Name].ToString(), Convert.ToInt16(fixedValue[i].Value));
            }


            FixedValuesFrequencyRateName.Clear();
            FixedValuesFrequencyRate.Clear();
            for (int i = bands; i < fixedValue.Count; i++)
            {
                FixedValuesFrequencyRateName.Add(fixedValue[i].Name[System.Globalization.CultureInfo.CurrentCulture.Name].ToString());
                FixedValuesFrequencyRate.Add(fixedValue[i].Name[System.Globalization.CultureInfo.CurrentCulture.Name].ToString(), Convert.ToInt16(fixedValue[i].Value));
            }

        }




    }
}
