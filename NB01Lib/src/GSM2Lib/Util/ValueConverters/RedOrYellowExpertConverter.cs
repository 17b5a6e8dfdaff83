/*
 * Chooses the brush for a WPF validation error collection: gold when the first error is a warning
 * that its editor view model accepts, red in every other case. It reads the first
 * ValidationError's BindingExpression, takes the bound data item as IParamEditorVM, and asks
 * CheckOnWarning with the resolved property name and the error text.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GSM2Lib.ViewModel.Editors;
using System.Collections.ObjectModel;
using System.Windows.Controls;


namespace GSM2Lib.Util.ValueConverters
{
    public class RedOrYellowExpertConverter : IValueConverter
    {
        public RedOrYellowExpertConverter() 
        {
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ReadOnlyObservableCollection<ValidationError> errors = value as ReadOnlyObservableCollection<ValidationError>;
            if (errors != null)
            {
                if (errors.Count > 0)
                {
                    // Only the first error decides the colour; any later errors are ignored.
                    BindingExpression be = errors[0].BindingInError as BindingExpression;
                    if (be != null)
                    {
                        IParamEditorVM editor = be.DataItem as IParamEditorVM;
                        if (editor != null)
                        {
                            // The string, int and password editors return true only when the
                            // message is in their warning list for that property and IsValid
                            // holds. Gsm2ModuleWorkViewModel always returns false, so its errors
                            // stay red.
                            if (editor.CheckOnWarning(be.ResolvedSourcePropertyName, errors[0].ErrorContent.ToString()))
                                return new SolidColorBrush(Colors.Gold);
                            else
                                return new SolidColorBrush(Colors.Red);
                        }
                        return new SolidColorBrush(Colors.Red);
                    }
                    else
                        return new SolidColorBrush(Colors.Red);
                }
                else
                    return new SolidColorBrush(Colors.Red);
            }
            return new SolidColorBrush(Colors.Red);

        }

        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

      
    }
}
