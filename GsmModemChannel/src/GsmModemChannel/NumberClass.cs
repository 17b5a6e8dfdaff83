/*
 * View model for one phone number, edited in a shared dialog. Each time Number is set, it is
 * validated: by format only when no settings model is attached, or by format plus duplicates
 * against the model's PhoneNumbers list. The confirm and cancel commands close the dialog and
 * record the outcome in accept. When the edit does not stand, they restore oldNumb, which the
 * caller sets before the dialog opens.
 */
using GsmModemChannel.ValidationService;
using MaterialDesignThemes.Wpf;
using MVVMSupport;
using MyLogger;
using Newtonsoft.Json;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace GsmModemChannel
{
    public class NumberClass : ViewModelBaseWithValidate
    {
        /// <summary>
        /// Left out of JSON, so it is null after loading; RightPanelViewModel attaches the settings
        /// model again in its constructor.
        /// </summary>
        [JsonIgnore]
        public GsmModemConnectionSetting _model;
        private string _number;
        /// <summary>
        /// Value that cancel, or confirm on an invalid number, restores; it stays empty for a new
        /// entry, so cancelling a new number clears it.
        /// </summary>
        public string oldNumb { get; set; } = string.Empty;
        /// <summary>
        /// True only after a valid confirm; the add command adds a new entry only when this is set.
        /// </summary>
        public bool accept;
        private Brush _background;
        private RelayCommand _ConfirmNewNumberCommand;
        private RelayCommand _CancelNewNumberCommand;
        private readonly IService _service = new ValidationServicePhoneNumber();

     
        public NumberClass(GsmModemConnectionSetting model)
        {
            _model = model;
        }

        /// <summary>
        /// The field is set before validation because the duplicate check finds this entry in the
        /// list by its current Number.
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                _number = value;
                if(_model == null)
                {
                    base.ValidationText(_number, "Number", _service);
                }
                else
                {
                    this.ValidationText(_number, "Number", _service, _model.PhoneNumbers);
                }
                
                OnPropertyChanged("Number");
            }
        }

        [JsonIgnore]
		public Brush Background
        {
			get { return _background; }
			set
            {
				_background = value;
				OnPropertyChanged("Background");
			}
		}
		public RelayCommand ConfirmNewNumberCommand
		{
			get
			{
				return _ConfirmNewNumberCommand ??
					(_ConfirmNewNumberCommand = new RelayCommand(obj =>
					{
                        // An invalid number leaves the dialog open and rolls the text back to
                        // oldNumb, which runs validation again.
                        if (isValid)
                        {
							DialogHost.CloseDialogCommand.Execute(this, null);
							accept = true;
						}
						else
                        {
							Number = oldNumb;
                        }
                        
					}));
			}
		}

		public RelayCommand CancelNewNumberCommand
		{
			get
			{
				return _CancelNewNumberCommand ??
					(_CancelNewNumberCommand = new RelayCommand(obj =>
					{
                        // The value is restored before the dialog closes, so an edited list entry
                        // returns to its earlier value.
                        Number = oldNumb;
                        accept = false;
                        DialogHost.CloseDialogCommand.Execute(this, null);

                    }));
			}
		}

		/// <summary>
		/// Phone validation runs only when both bounds keep their defaults; otherwise isValid stays
		/// true and the no-error branch runs. When there are errors, the property is flagged
		/// invalid unless every error appears in warningMessages. For example, with warnings {"A"}
		/// and errors {"A"}, the errors are still stored but ValidCollection stays true.
		/// </summary>
		public void ValidationText(string text, string _propertyKey, IService service, object PhoneNumbers, string[] warningMessages = null, int minValue = int.MinValue, int maxValue = int.MaxValue)
		{
			string propertyKey = _propertyKey;
			ICollection<string> validationErrors = null;
			isValid = true;
			var _number = service as ValidationServicePhoneNumber;
			if (minValue == int.MinValue && maxValue == int.MaxValue)
			{
				isValid = _number.ValidationText(text, out validationErrors, PhoneNumbers, this);
			}

			if (!isValid)
			{
				try
				{
					if (validationErrors != null && ValidationErrors != null &&
						!string.IsNullOrEmpty(propertyKey))
					{
						ValidationErrors[propertyKey] = validationErrors;
					}
				}
				catch (Exception e)
				{
					Logger.WriteLog(e.Message + "\n" + e.Source + "\n" + e.StackTrace, LogType.ConfiguratorLog, LogsLevel.Error);
				}
				ValidCollection[propertyKey] = false;
				if (warningMessages != null && warningMessages.Length > 0 && validationErrors.Count <= warningMessages.Length)
				{
					bool isWarning = true;
					foreach (var err in validationErrors)
					{
						if (!warningMessages.Contains(err))
						{
							isWarning = false;
							break;
						}
					}
					if (isWarning)
					{
						ValidCollection[propertyKey] = true;
					}
				}
				RaiseErrorsChanged(propertyKey);
			}
			else
			{
				// ErrorsChanged is raised only when an earlier error is being cleared.
				if (ValidationErrors.ContainsKey(propertyKey))
				{
					ValidCollection[propertyKey] = true;
					ValidationErrors.Remove(propertyKey);
					RaiseErrorsChanged(propertyKey);
				}
			}
		}
	}
}
