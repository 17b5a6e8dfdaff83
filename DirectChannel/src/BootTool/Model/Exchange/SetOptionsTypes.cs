/*
 * Enum of four kinds of value that setting an option can carry.
 */
using MyLogger;

namespace BootTool.Model.Exchange
{
    internal enum SetOptionsTypes
    {
        SET_INT64 = 0,
        SET_UINT64 = 1,
        SET_BUFFER = 2,
        SET_NONE = 3,
    }
}
