using System.Collections.Generic;
using MVVMSupport;
using ResourcesLib;

namespace GSM2Lib.Util.Validation
{
    /// <summary>
    /// Класс представляет сервис перовиерки введённого в поле нужного параметра 
    /// </summary>
   public class ValidationServiceNothing : MVVMSupport.IService
    {
        /// <summary>
        /// реализация метода проверки вводимого в текстовое поле значения 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="validationErrors"></param>
        /// <returns></returns>
        public bool ValidationText(string text, out System.Collections.Generic.ICollection<string> validationErrors)
        {
            // Accepts any text, including null, and ignores bounds. The error list is always empty
            // and the result is always true.
            validationErrors = new List<string>();

            return validationErrors.Count == 0;
        }

        /// <summary>
        /// реализация перегрузки метода.
        /// </summary>
        public bool ValidationText(string text, out ICollection<string> validationErrors, int minValue, int maxValue)
        {
            validationErrors = new List<string>();
            return validationErrors.Count == 0;
        }
    }
}
