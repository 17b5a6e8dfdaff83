/*
 * Collects the parameter view models of one module group for the expert screen and exposes the
 * group's title and hint as bindable properties. ExpertFrameViewModel calls MakeOnLoad with the
 * shared model and the source group, sets the title, and fills ParametrCollection. IsValid reports
 * whether the group can be sent, and two cached commands either mark every parameter in the group
 * for sending or clear that mark.
 */
using GSM2Lib.Model;
using GSM2Lib.ViewModel.Editors;
using ModulLib;
using MVVMSupport;
using System.Collections.ObjectModel;
using System.Windows;

namespace CommunicationModule.ViewModel.ExpertMode
{
    public class ExpertGroup : ViewModelBase
    {
        /// <summary>
        /// This and _BaseEditorViewModel are static, so one editor and its view model are shared by
        /// every group rather than held per group.
        /// </summary>
        public static CommunicationModule.View.Editors.BaseEditor _BaseEditor;
        /// <summary>
        /// The source group is kept so the frame can re-read its localized Name when the culture
        /// changes.
        /// </summary>
        public Group _model;
        private GSM2Lib.ParametrViewModel _selectedParametrItem;
        public static GSM2Lib.ViewModel.Editors.BaseEditorViewModel _BaseEditorViewModel;
        private string mainTitle;
        private RelayCommand _SetAllParam;
        private RelayCommand _UnsetAllParam;
        public ObservableCollection<GSM2Lib.ParametrViewModel> ParametrCollection { get; set; } = new ObservableCollection<GSM2Lib.ParametrViewModel>();
        private string hint = string.Empty;
        private string viewValue = "123";

        public void MakeOnLoad(GSM2Lib.Model.ModelGSM2 model, Group group)
        {
            ModelBase = model;
            _model = group;
        }

        private GSM2Lib.Model.ModelGSM2 ModelBase { get; set; }

        public GSM2Lib.ParametrViewModel SelectedParametrItem
        {
            get { return _selectedParametrItem; }
            set { _selectedParametrItem = value; OnPropertyChanged("SelectedParametrItem"); }
        }

        public string MainTitle
        {
            get
            {
                return mainTitle;
            }

            set
            {
                mainTitle = value;
                OnPropertyChanged("MainTitle");
            }
        }

        public string Hint
        {
            get
            {
                return hint;
            }

            set
            {
                hint = value;
                OnPropertyChanged("Hint");
            }
        }

        public string ViewValue
        {
            get { return viewValue; }
            set { viewValue = value; OnPropertyChanged("ViewValue"); }
        }

        public void SetTitle(string title)
        {
            MainTitle = title;
        }

        public void SetTitle(string title, string hint)
        {
            MainTitle = title;
            Hint = hint;
        }

        /// <summary>
        /// A parameter counts against the group only when it is invalid and also marked to send;
        /// unsent parameters never make the group invalid, and an empty group is valid.
        /// </summary>
        public bool IsValid()
        {
            bool result = true;
            foreach (GSM2Lib.ParametrViewModel parametrViewModel in ParametrCollection)
            {
                if (!parametrViewModel.IsValid() && parametrViewModel.Send)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        #region Command

        public RelayCommand SetAllParam
        {
            get
            {
                // The command is built on first access and cached, so bindings always get the same
                // instance; the loop sets Send on every parameter currently in the collection.
                return _SetAllParam ??
                    (_SetAllParam = new RelayCommand(obj =>
                    {
                        foreach (GSM2Lib.ParametrViewModel parametrViewModel in ParametrCollection)
                        {
                            parametrViewModel.Send = true;
                        }
                    }));
            }
        }

        public RelayCommand UnsetAllParam
        {
            get
            {
                return _UnsetAllParam ??
                    (_UnsetAllParam = new RelayCommand(obj =>
                    {
                        foreach (GSM2Lib.ParametrViewModel parametrViewModel in ParametrCollection)
                        {
                            parametrViewModel.Send = false;
                        }
                    }));
            }
        }


        #endregion
    }
}
