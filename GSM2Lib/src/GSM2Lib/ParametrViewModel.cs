/*
 * Builds the expert-mode editors for one module parameter. LoadParametr keeps the Parametr and
 * reads its title for the current culture. It then rebuilds Controls with one ContentControl per
 * value, in ShowIndex order; CreateEditor picks each editor view model by the value's runtime
 * type. Send writes through to the kept Parametr and re-checks or clears validation on every
 * editor, and IsValid combines the editors' results. Send reads _model, so LoadParametr must run
 * before Send is used.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using GSM2Lib.Util.Validation;
using GSM2Lib.ViewModel.Editors;
using JaltaRen.utils.validation;
using ModulLib;
using MVVMSupport;

namespace GSM2Lib
{
    /// <summary>
    /// Один параметр в экспертном режиме: подпись, флаг отправки и по редактору на каждое его значение
    /// (Controls, по ShowIndex; DataContext и содержимое каждого - IParamEditorVM).
    /// </summary>
    public class ParametrViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by LoadParametr; Send reads and writes this object's Send flag directly, so the flag
        /// is shared with the module model.
        /// </summary>
        public Parametr _model;
        private string _Title;
        private string _Hint;

        /// <summary>
        /// One ContentControl per value of _model, in ShowIndex order; the DataContext of each is
        /// the editor view model that Send and IsValid reach.
        /// </summary>
        public ObservableCollection<Control> Controls { get; set; } = new ObservableCollection<Control>();

        public string Title
        {
            get { return _Title; }
            set { _Title = value; OnPropertyChanged("Title"); }
        }

        public string Hint
        {
            get { return _Hint; }
            set { _Hint = value; OnPropertyChanged("Hint"); }
        }

        /// <summary>
        /// Отправлять ли параметр. Как ExpertFrameViewModel.UpdateValues: отправляемый параметр
        /// проверяется заново, с неотправляемого ошибки снимаются.
        /// </summary>
        public bool Send
        {
            get { return _model.Send; }
            set
            {
                _model.Send = value;
                // Editor sets each control's DataContext to its IParamEditorVM, so the cast
                // reaches the editor. Turning sending on re-checks the current values, and turning
                // it off clears their errors.
                foreach (Control control in Controls)
                {
                    if (value)
                    {
                        (control.DataContext as IParamEditorVM).UpdateValidate();
                    }
                    else
                    {
                        (control.DataContext as IParamEditorVM).RemoveValidate();
                    }
                }
                OnPropertyChanged("Send");
            }
        }

        public bool IsValid()
        {
            // The parameter is valid only if every editor is valid; a parameter with no values
            // (empty Controls) counts as valid.
            return Controls.All(x => (x.DataContext as IParamEditorVM).IsValid());
        }

        public void LoadParametr(Parametr parametr)
        {
            _model = parametr;
            string title = string.Empty;
            // The title dictionary is keyed by culture name in CultureInfo.Name form, for example
            // "ru-RU".
            parametr.Title.TryGetValue(CultureInfo.CurrentCulture.Name, out title);
            Title = title;
            // Cleared first, so loading another parameter into the same view model replaces the
            // editors instead of appending to them.
            Controls.Clear();
            foreach (IGsmValue value in parametr.GsmValues.OrderBy(x => x.ShowIndex))
            {
                Controls.Add(CreateEditor(parametr, value));
            }
        }

        /// <summary>
        /// Редактор по виду значения; режим работы модуля (0x22) - Gsm2ModuleWork, автоинформирование (61) -
        /// его выпадающий список и число, строки - с проверкой по заголовку.
        /// </summary>
        private Control CreateEditor(Parametr parametr, IGsmValue value)
        {
            int mark = value.MarkForUserMode;
            bool autoInfo = parametr.Header == (byte)ParamHeaders.AvtoInfo;
            // The switch matches on the value's runtime type. The guarded GsmValueFixed case must
            // stay above the plain one, or the module-mode editor is never chosen. Any value type
            // not listed falls through to the integer editor.
            switch (value)
            {
                case GsmValueBalanceTemplate _:
                    return Editor(new BalanceTemplateViewModel(new ValidationBalanceTemplatePlus(), new ValidationBalanceTempleteMinus(), parametr, mark));
                case GsmValueBitField _:
                    return Editor(new BitFieldEditorViewModel(new GSM2Lib.Util.Validation.ValidationServiceNothing(), parametr, mark));
                case GsmValueFixed _ when parametr.Header == (byte)ParamHeaders.GsmModuleModeWork:
                    return Editor(new Gsm2ModuleWorkViewModel(new GSM2Lib.Util.Validation.ValidationServiceNothing(), parametr, mark));
                case GsmValueFixed _:
                    return Editor(new ComboBoxEditorViewModel(new GSM2Lib.Util.Validation.ValidationServiceNothing(), autoInfo, parametr, mark, this));
                case GsmValueBool _:
                    return Editor(new BoolEditorViewModel(new GSM2Lib.Util.Validation.ValidationServiceNothing(), parametr, mark));
                case GsmValuePassword _:
                    return Editor(new PasswordEditorViewModel(new ValidationServicePassword(), parametr, mark));
                case GsmValueString _:
                    return Editor(new StringEditorViewModel(StringService(parametr.Header), parametr, mark));
                default:
                    return Editor(new IntEditorViewModel(new GSM2Lib.Util.Validation.ValidationServiceIntField(), autoInfo, parametr, mark));
            }
        }

        /// <summary>
        /// Вид редактора - шаблон его модели (DataTemplate в ресурсах ExpertFrame).
        /// </summary>
        private static Control Editor(IParamEditorVM editor)
        {
            // Content is the view model itself, so WPF chooses the DataTemplate by its type.
            // DataContext is the same object, so Send and IsValid can reach the editor through the
            // control.
            return new ContentControl { DataContext = editor, Content = editor };
        }

        /// <summary>
        /// Те же проверки, что у полей пользовательского режима (GSM2FrameVM).
        /// </summary>
        private static IService StringService(byte header)
        {
            // GprsUser and GprsPassword share one check. Any header not listed gets only the
            // general wrong-symbol check.
            switch ((ParamHeaders)header)
            {
                case ParamHeaders.Apn:
                    return new ValidationApnService();
                case ParamHeaders.GprsUser:
                case ParamHeaders.GprsPassword:
                    return new ValidationServiceWrongSymbolApnUserPass();
                case ParamHeaders.IpOrDnsCommServ:
                    return new ValidationServiceIpOrDns();
                case ParamHeaders.Ntp:
                    return new ValidationAddres();
                default:
                    return new ValidationServiceWrongSymbol();
            }
        }
    }
}
