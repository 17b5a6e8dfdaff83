using System.Collections.Generic;

namespace MVVMSupport
{
    /// <summary>
    /// Базовый интерфейс для сервисов, реализующих различные
    /// способы валидации.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Валидация строки.
        /// </summary>
        /// <param name="text">Строка, которую нужно проверить.</param>
        /// <param name="validationErrors">Коллекция ошибок.</param>
        /// <returns>True - валидация пройдена. False - не пройдена.</returns>
        bool ValidationText(string text, out ICollection<string> validationErrors);

        /// <summary>
        /// Валидация строки с границами допустимого значения; без своей формы - как без границ.
        /// </summary>
        bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            return ValidationText(text, out validationErrors);
        }
    }
}
