using System.Collections.Generic;
using ResourcesLib.Properties;

namespace ChannelBase
{
    /// <summary>
    /// Итог операции канала: результат, текст ошибки и принятые ответы.
    /// </summary>
    public class MessagingResult
    {
        public Results Result { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Принятые ответы; null - ничего не ждали, пустой список - ничего не пришло.
        /// </summary>
        public List<string> RecivedMessage { get; set; }

        /// <summary>
        /// Список сохраняется как есть, строка становится списком из одной строки.
        /// </summary>
        public static MessagingResult Success(object received = null)
        {
            var result = new MessagingResult { Result = Results.Success };
            if (received is List<string> list)
            {
                result.RecivedMessage = list;
            }
            else if (received is string text)
            {
                result.RecivedMessage = new List<string> { text };
            }
            return result;
        }

        public static MessagingResult Error(string message)
        {
            return new MessagingResult { Result = Results.Error, Message = message };
        }

        public static MessagingResult UserStop()
        {
            return new MessagingResult { Result = Results.UserStop, Message = Resources.LangStopStep };
        }

        public static MessagingResult NotEnd()
        {
            return new MessagingResult { Result = Results.ThisIsNotEnd };
        }

        public static MessagingResult WrongModule(string moduleName)
        {
            return new MessagingResult { Result = Results.WrongModule, Message = moduleName };
        }
    }
}
