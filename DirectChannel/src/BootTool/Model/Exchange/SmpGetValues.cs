/*
 * Byte-sized SMP command codes with a gap after CMD_NONE, since 1 to 3 are unused, plus an int
 * enum of three value kinds.
 */
using BootTool.Model.Exchange;

namespace BootTool.Model.Exchange
{
    public enum SmpCommandTypes : byte
    {
        CMD_NONE = 0,
        CMD_GET_OPTION = 4,
        CMD_SET_OPTION = 5,
        CMD_GET_INFO = 6,
        CMD_PERFORM_ACTION = 7,
        CMD_GET_OPTION_ACTIVE = 8,
        CMD_GETSET = 9,
    }

    public enum SmpGetValuesType : int
    {
        SMP_VT_BUFFER = 0,
        /// <summary>
        /// The implicit values give SMP_VT_UINT 1 and SMP_VT_SINT 2.
        /// </summary>
        SMP_VT_UINT,
        SMP_VT_SINT,
    }
}
