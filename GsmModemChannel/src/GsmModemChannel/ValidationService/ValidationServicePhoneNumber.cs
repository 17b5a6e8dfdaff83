/*
 * Validates phone numbers in international form: a '+', a nonzero first digit, then 1 to 14 more
 * digits, so "+15551234567" passes and "+0123" and "15551234567" fail. Null or empty text counts
 * as valid. The four-argument overload also rejects duplicates within an
 * ObservableCollection<NumberClass> list, and it lets an entry that is already in that list match
 * itself once.
 */
using MVVMSupport;
using ResourcesLib.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GsmModemChannel.ValidationService
{
    public class ValidationServicePhoneNumber : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();
            var MyReg = new Regex(@"^\+[1-9]\d{1,14}$");
            if (!string.IsNullOrEmpty(text) && !MyReg.IsMatch(text))
            {
                validationErrors.Add(text + " " + Resources.Lang_ValidatePhoneNumber);
            }
            return validationErrors.Count == 0;
        }

		/// <summary>
		/// The bounds are ignored; only the format is checked.
		/// </summary>
		public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
		{
			return ValidationText(text, out validationErrors);
		}

		public bool ValidationText(string text, out ICollection<string> validationErrors, object otherItemForValid, NumberClass number)
		{
			
			validationErrors = new List<string>();
			var MyReg = new Regex(@"^\+[1-9]\d{1,14}$");
			if (!string.IsNullOrEmpty(text))
			{
				if (!MyReg.IsMatch(text))
				{
					validationErrors.Add(text + " " + Resources.Lang_ValidatePhoneNumber);
				}
				else if (otherItemForValid != null)
				{
					var Numbers = otherItemForValid as System.Collections.ObjectModel.ObservableCollection<NumberClass>;
					if (Numbers != null && Numbers.Any(x => x.Number == text))
					{
						// An entry not yet in the list clashes with any match. An entry already in
						// the list matches itself, so two or more equal numbers are needed: with
						// two entries holding "+123456", editing either one reports a duplicate.
						if (!Numbers.Contains(number))
						{
							validationErrors.Add(text + " " + Resources.Lang_ValidatePhoneNumber_Duplicate);
						}
                        else if(Numbers.Count(x=>x.Number == text) >= 2) { validationErrors.Add(text + " " + Resources.Lang_ValidatePhoneNumber_Duplicate); }
					}
				}
			}
			return validationErrors.Count == 0;
		}
	}


}
