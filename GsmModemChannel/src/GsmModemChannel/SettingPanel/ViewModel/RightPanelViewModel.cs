/*
 * Settings pane for SMS replies and the list of recipient phone numbers, all stored in the shared
 * GsmModemConnectionSetting. The wait time is a string checked against 10..600 seconds and is
 * validated only while the Seconds interval is active. Numbers are added or edited through one
 * NumberEditor dialog bound to a NumberClass, loaded from or saved to a text file with one number
 * per line, or deleted by index. The constructor attaches the model to deserialized numbers so
 * their duplicate checks see this list.
 */
using MVVMSupport;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using GSM2Lib.Util.Validation;
using GsmModemChannel.ValidationService;
using GsmModemChannel.SettingPanel.View;
using MaterialDesignThemes.Wpf;
using ResourcesLib.Properties;

namespace GsmModemChannel.SettingPanel.ViewModel
{
	public class RightPanelViewModel : ViewModelBaseWithValidate
	{
		GsmModemConnectionSetting model;

		/// <summary>
		/// Numbers loaded from JSON have no _model, and without it their Number setter skips the
		/// duplicate check against this list.
		/// </summary>
		public RightPanelViewModel(GsmModemConnectionSetting setting)
		{
			this.model = setting;
			WaiteSmsTime = model.WaiteResponse;
			foreach (var numbObj in model.PhoneNumbers)
			{
				if (numbObj._model is null)
				{
					numbObj._model = this.model;
				}
			}
			ValidCollection.Add("WaiteSmsTime", true);
			ValidWarningCollection.Add("WaiteSmsTime", null);
		}
		

		private string _phoneNum;

		/// <summary>
		/// False if any registered field is flagged invalid; true when none are registered.
		/// </summary>
		public bool CheckValid()
        {
            bool isValid = true;
            foreach (var val in ValidCollection)
            {
                if (!val.Value)
                {
                    isValid = false;
                    break;
                }
            }
            return isValid;
        }

		public string PhoneNum
		{
			get { return _phoneNum; }
			set
			{
				_phoneNum = value;
				// Checks format only; no duplicate check against the list.
				ValidationText(_phoneNum, "PhoneNum", _service);
				OnPropertyChanged("PhoneNum");
			}
		}

		public string WaiteSmsTime
		{
			get
			{
                return model.WaiteResponse;
			}
			set
			{
				if (model != null)
				{
					// The value is stored even when it falls outside 10..600; validation only
					// flags it.
					ValidationText(value, "WaiteSmsTime", _intService, maxValue: 600, minValue: 10);
					model.WaiteResponse = value;
					OnPropertyChanged("WaiteSmsTime");
				}
				
			}
		}

		/// <summary>
		/// True selects a timed wait and checks the stored time again; false selects Infinite and
		/// marks the time valid, since it is not used then.
		/// </summary>
		public bool WaiteSmsAlways
		{
			get
            {
                switch (model.WaitInterval)
                {
					case WaitIntervalType.Seconds:
                        return true;
					case WaitIntervalType.Infinite:
						return false;
					default:
						return false;
                }
            }
			set
            {
				if (model != null)
                {
					if (value)
					{
						model.WaitInterval = WaitIntervalType.Seconds;
						WaiteSmsTime = model.WaiteResponse;
					}
					else
                    {
						model.WaitInterval = WaitIntervalType.Infinite;
						ValidCollection["WaiteSmsTime"] = true;
					}
					OnPropertyChanged("WaiteSmsAlways");
				}
			}
		}

		public ObservableCollection<NumberClass> PhoneNumbers2
		{
			get { return model.PhoneNumbers; }
		}


		private int _selectedPhoneNumber;

		public int SelectedPhoneNumber
		{
			get { return _selectedPhoneNumber; }
			// Index into PhoneNumbers2; -1 means no row is selected.
			set { if (_selectedPhoneNumber != value) { _selectedPhoneNumber = value; OnPropertyChanged("SelectedPhoneNumber"); } }
		}

		private readonly IService _service = new ValidationServicePhoneNumber();
		private readonly IService _intService = new ValidationServiceIntField();

		private RelayCommand _deletePhoneNumb;
		public RelayCommand DeletePhoneNumb
		{
			get
			{
				return _deletePhoneNumb ??
					(_deletePhoneNumb = new RelayCommand(obj =>
					{
						DeletePhoneNumber(SelectedPhoneNumber);
					}));
			}
		}

		private RelayCommand _deleteAllPhoneNumb;
		public RelayCommand DeleteAllPhoneNumb
		{
			get
			{
				return _deleteAllPhoneNumb ??
					(_deleteAllPhoneNumb = new RelayCommand(obj =>
					{
						ClearPhoneNumber();
					}));
			}
		}

		private RelayCommand _savePhoneNumbList;
		public RelayCommand SavePhoneNumbList
		{
			get
			{
				return _savePhoneNumbList ??
					(_savePhoneNumbList = new RelayCommand(obj =>
					{
						SavePhonenumberList();
					}));
			}
		}

		private RelayCommand _loadPhoneNumbList;
		public RelayCommand LoadPhoneNumbList
		{
			get
			{
				return _loadPhoneNumbList ??
					(_loadPhoneNumbList = new RelayCommand(obj =>
					{
                        LoadPhoneNumberList();
					}));
			}
		}

		/// <summary>
		/// One editor view is shared by add and edit; its DataContext is swapped before each dialog
		/// opens.
		/// </summary>
		NumberEditor numberEditor = new NumberEditor();

		private RelayCommand _AddNewNumberCommand;
		public RelayCommand AddNewNumberCommand
		{
			get
			{
				return _AddNewNumberCommand ??
					(_AddNewNumberCommand = new RelayCommand(async obj =>
					{
						// The new entry is not in the list while it is edited, so any existing
						// match counts as a duplicate. It is added only if it is valid, still
						// unique and confirmed.
						NumberClass newnumber = new NumberClass(model);
						numberEditor.DataContext = newnumber;
						await DialogHost.Show(numberEditor, "NumbersInd");
                        if (newnumber.isValid && !PhoneNumbers2.Any(x => x.Number == newnumber.Number) && newnumber.accept)
                        {
							PhoneNumbers2.Add(newnumber);
						}

                    }));
			}
		}
		private RelayCommand _OpenNumberCommand;
		public RelayCommand OpenNumberCommand
		{
			get
			{
				return _OpenNumberCommand ??
					(_OpenNumberCommand = new RelayCommand(async obj =>
					{
						// Edits the selected entry in place, so a row must be selected. oldNumb
						// keeps the current value so cancel can restore it.
						NumberClass editedNumber = PhoneNumbers2[SelectedPhoneNumber];
						editedNumber.oldNumb = editedNumber.Number;
						numberEditor.DataContext = editedNumber;
						await DialogHost.Show(numberEditor, "NumbersInd");
					}));
			}
		}

		/// <summary>
		/// One number per line with "\n"; the file is written only when the user confirms the
		/// dialog.
		/// </summary>
		private void SavePhonenumberList()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.FileName = "PhoneNumbersList";
			saveFileDialog.DefaultExt = ".text";
			saveFileDialog.Filter = "Text documents (.txt)|*.txt";
			string phoneList = string.Empty;
			foreach (var item in PhoneNumbers2)
            {
				phoneList += item.Number.ToString() + "\n";
            }
			bool? _result = saveFileDialog.ShowDialog();
			if (_result == true)
			{
				File.WriteAllText(saveFileDialog.FileName, phoneList);
			}
		}

		private void LoadPhoneNumberList()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = ".text";
			dlg.Filter = "Text documents (.txt)|*.txt";
			bool? result = dlg.ShowDialog();
			if (result == true)
			{
				// Repeated lines are dropped, and the list is cleared only after a file is chosen.
				string[] phonenumbers = File.ReadAllLines(dlg.FileName).Distinct().ToArray();
				PhoneNumbers2.Clear();

				var _number = new ValidationServicePhoneNumber();
				foreach (var number in phonenumbers)
				{
					ICollection<string> validationErrors = null;
					// Format-only check; an empty line passes it and is added as an empty entry.
					if (_number.ValidationText(number, out validationErrors))
					{
						var val = new NumberClass(model);
						val.Number = number;
						PhoneNumbers2.Add(val);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only for an exact duplicate; the entry is added whatever its format
		/// validation result.
		/// </summary>
		public bool AddPhoneNumber(string number)
		{
			var val = new NumberClass(model);
			val.Number = number;
			var isCopy = false;
			foreach (var item in PhoneNumbers2)
			{
				if (item.Number == number)
				{
					isCopy = true;
					break;
				}
			}
			if (!isCopy)
			{
				PhoneNumbers2.Add(val);
				RaisePropertyChanged("PhoneNumbers2");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Does nothing when the list is empty or the index is -1; the property-change notice is
		/// raised in every case.
		/// </summary>
		public void DeletePhoneNumber(int index)
		{
			if (PhoneNumbers2.Count > 0)
			{
				if (index != -1)
				{
					PhoneNumbers2.RemoveAt(index);
				}
			}
			RaisePropertyChanged("PhoneNumbers2");
		}

		public void ClearPhoneNumber()
		{
			PhoneNumbers2.Clear();
			RaisePropertyChanged("PhoneNumbers2");
		}
	}
}
