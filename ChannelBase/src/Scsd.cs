namespace ChannelBase
{
    /// <summary>
    /// Версия из четырёх чисел (V0.V1.V2.V3), как её сообщают счётчик и модуль.
    /// </summary>
    public class Scsd
    {
        public int V0 { get; set; }
        public int V1 { get; set; }
        public int V2 { get; set; }
        public int V3 { get; set; }

        /// <summary>
        /// Части разделяются '.' или ','; не четыре числа - null.
        /// </summary>
        public static Scsd CreateScsd(string text)
        {
            var parts = text?.Trim().Split('.', ',');
            if (parts == null || parts.Length != 4)
            {
                return null;
            }
            var values = new int[4];
            for (int i = 0; i < 4; i++)
            {
                if (!int.TryParse(parts[i].Trim(), out values[i]))
                {
                    return null;
                }
            }
            return new Scsd { V0 = values[0], V1 = values[1], V2 = values[2], V3 = values[3] };
        }
    }
}
