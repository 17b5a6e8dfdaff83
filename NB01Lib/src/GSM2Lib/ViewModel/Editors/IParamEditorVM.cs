using ModulLib;

namespace GSM2Lib.ViewModel.Editors
{
    /// <summary>
    /// Редактор одного значения параметра в экспертном режиме (DataContext элемента ParametrViewModel.Controls).
    /// </summary>
    public interface IParamEditorVM
    {
        /// <summary>
        /// Параметр, значение которого правит редактор.
        /// </summary>
        Parametr _Param { get; set; }

        /// <summary>
        /// MarkForUserMode значения внутри параметра.
        /// </summary>
        int _MarkForUserMode { get; set; }

        /// <summary>
        /// Заново проверяет значение модели и показывает ошибки.
        /// </summary>
        void UpdateValidate();

        /// <summary>
        /// Снимает ошибки (параметр не отправляется).
        /// </summary>
        void RemoveValidate();

        bool IsValid();

        /// <summary>
        /// Сообщение message свойства propertyName - предупреждение, а не ошибка.
        /// </summary>
        bool CheckOnWarning(string propertyName, string message);

        /// <summary>
        /// Подписи на текущем языке.
        /// </summary>
        void UpdateTitles();
    }
}
