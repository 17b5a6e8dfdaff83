using System.Collections.Generic;

namespace JaltaRen.utils.validation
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
    }
}
