/*
 * Builds the expert-mode tree from a module description and keeps it in step with the current
 * culture and validation state. MakeOnLoad must run first: it stores the module and model, reads
 * the culture name, and walks every group and parameter, wrapping each group in an ExpertGroup and
 * each parameter in a ParametrViewModel that is also added to the model. RefreshValuesNew later
 * re-reads titles and hints for the current culture and then calls UpdateValues to redo
 * validation. CheckValid and CheckNotEmpty tell the caller whether the edited set can be sent.
 */
using GSM2Lib;
using GSM2Lib.ViewModel.Editors;
using ModulLib;
using MyLogger;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;

namespace CommunicationModule.ViewModel.ExpertMode
{
    public class ExpertFrameViewModel
    {
        public ObservableCollection<ExpertGroup> ExpertGroups { get; set; } = new ObservableCollection<ExpertGroup>();
        /// <summary>
        /// Holds the view model made by the most recent ParamAnalysis call; each call replaces it.
        /// </summary>
        public GSM2Lib.ParametrViewModel parametrViewModel;
        public GSM2 Modul { get; set; } = null;
        public GSM2Lib.Model.ModelGSM2 Model { get; set; } = null;
        public string _CurrentRegionName = string.Empty;
        protected bool _AlwaysAnalyse = false;

        public void MakeOnLoad(GSM2 modul, GSM2Lib.Model.ModelGSM2 model)
        {
            Modul = modul;
            Model = model;
            _CurrentRegionName = CultureInfo.CurrentCulture.Name;
            // Groups are appended, not replaced, so a second call adds another full set of groups
            // and adds the parameters to the model again.
            JsonAnalysis();
        }

        public void RefreshValues()
        {
            RefreshValuesNew();
        }

        public void RefreshValuesNew()
        {
            _CurrentRegionName = CultureInfo.CurrentCulture.Name;
            foreach (ExpertGroup i in ExpertGroups)
            {
                // Load tolerates a missing culture key by using TryGetValue. These lookups do the
                // same.
                string text = string.Empty;
                i._model.Name.TryGetValue(_CurrentRegionName, out text);
                i.MainTitle = text;

                foreach (GSM2Lib.ParametrViewModel p in i.ParametrCollection)
                {
                    p._model.Title.TryGetValue(_CurrentRegionName, out text);
                    p.Title = text;
                    p._model.Hint.TryGetValue(_CurrentRegionName, out text);
                    p.Hint = text;
                    // Every control in Controls must carry an IParamEditorVM as its DataContext,
                    // because the cast result is used without a null check.
                    foreach (Control t in p.Controls)
                    {
                        (t.DataContext as GSM2Lib.ViewModel.Editors.IParamEditorVM).UpdateTitles();
                    }
                }
            }
            UpdateValues();

        }

        /// <summary>
        /// Stops at the first invalid group; with no groups the result is true.
        /// </summary>
        public bool CheckValid()
        {
            bool flag = true;
            foreach (ExpertGroup i in ExpertGroups)
            {
                if (!i.IsValid())
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Validates every editor first, then clears the result again on parameters whose Send is
        /// false, so only parameters that will be sent show errors; ExpertGroup.IsValid ignores
        /// unsent parameters in the same way.
        /// </summary>
        public void UpdateValues()
        {
            foreach (ExpertGroup i in ExpertGroups)
            {
                foreach (GSM2Lib.ParametrViewModel p in i.ParametrCollection)
                {
                    foreach (Control t in p.Controls)
                    {
                        (t.DataContext as GSM2Lib.ViewModel.Editors.IParamEditorVM).UpdateValidate();
                    }

                    if (!p.Send)
                    {
                        foreach (Control t in p.Controls)
                        {
                            (t.DataContext as GSM2Lib.ViewModel.Editors.IParamEditorVM).RemoveValidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the model's parameter list rather than the groups: true as soon as one
        /// parameter is marked to send, false when none is or the list is empty.
        /// </summary>
        public bool CheckNotEmpty()
        {
            bool result = false;
            foreach (Parametr param in Model.Parameters)
            {
                if (param.Send == true)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        public void JsonAnalysis()
        {
            foreach (Group i in Modul.modul.GroupParameters)
            {
                GroupAnalysis(i);
            }
        }

        public void GroupAnalysis(Group group)
        {
            ExpertGroup expertGroup = new ExpertGroup();
            expertGroup.MakeOnLoad(Model,group);
            string GroupName = string.Empty;
            group.Name.TryGetValue(_CurrentRegionName, out GroupName);
            expertGroup.SetTitle(GroupName);

            foreach (Parametr i in group.GroupParam)
            {
                ParamAnalysis(i, expertGroup);
            }

            ExpertGroups.Add(expertGroup);
        }

        public void ParamAnalysis(Parametr parametr, ExpertGroup newGroup)
        {
            parametrViewModel = new GSM2Lib.ParametrViewModel();
            parametrViewModel.LoadParametr(parametr);
            Model.AddParameters(parametr);
            string ParamHint = string.Empty;
            // Only the hint is set here, and the title comes from RefreshValuesNew;
            // CultureInfo.CurrentCulture is read directly, and during MakeOnLoad it matches
            // _CurrentRegionName.
            parametr.Hint.TryGetValue(CultureInfo.CurrentCulture.Name, out ParamHint);
            parametrViewModel.Hint = ParamHint;
            newGroup.ParametrCollection.Add(parametrViewModel);
        }
    }
}
