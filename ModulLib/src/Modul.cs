using System.Collections.Generic;

namespace ModulLib
{
    /// <summary>
    /// Описание модуля из файла "Configuration files\*.json" (TypeNameHandling.Auto).
    /// </summary>
    public class Modul
    {
        public string ModulName { get; set; }

        /// <summary>
        /// Имя, которое программа показывает в списке типов модулей.
        /// </summary>
        public string ModulNameShow { get; set; }

        /// <summary>
        /// Номер, которым модуль подписывает ответ с настройками ("+7...").
        /// </summary>
        public string FakeNumb { get; set; }

        public List<int> Platforms { get; set; } = new List<int>();

        public List<Group> GroupParameters { get; set; } = new List<Group>();
    }

    /// <summary>
    /// Группа параметров; Name - по имени культуры.
    /// </summary>
    public class Group
    {
        public Dictionary<string, string> Name { get; set; } = new Dictionary<string, string>();

        public List<Parametr> GroupParam { get; set; } = new List<Parametr>();
    }

    /// <summary>
    /// Параметр модуля: заголовок (байт в тексте), подписи по культуре и его значения по порядку.
    /// </summary>
    public class Parametr
    {
        public byte Header { get; set; }

        public Dictionary<string, string> Title { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> Hint { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Отправлять ли параметр модулю.
        /// </summary>
        public bool Send { get; set; }

        /// <summary>
        /// Параметр уходит последним (режим работы, новый пароль).
        /// </summary>
        public bool LastSend { get; set; }

        public List<IGsmValue> GsmValues { get; set; } = new List<IGsmValue>();

        /// <summary>
        /// Читает значения параметра из ответа модуля (заголовок уже снят) в том порядке, в котором
        /// их пишут тексты (GsmValues), и снимает прочитанные байты вместе с завершающим 0x17.
        /// </summary>
        public void SetValue(ref List<byte> data)
        {
            foreach (var value in GsmValues)
            {
                value.ReadValue(data);
            }
            if (data.Count > 0 && data[0] == GsmValueBase.EndParameter)
            {
                data.RemoveAt(0);
            }
        }
    }
}
