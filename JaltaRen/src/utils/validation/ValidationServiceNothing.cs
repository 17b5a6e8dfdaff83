/*
 * Accepts any text, including null, always returning true with an empty message list.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.validation
{
    public class ValidationServiceNothing : IService
    {
        public bool ValidationText(string text, out ICollection<string> validationErrors)
        {
            validationErrors = new List<string>();

            return validationErrors.Count == 0;
        }
    }
}
