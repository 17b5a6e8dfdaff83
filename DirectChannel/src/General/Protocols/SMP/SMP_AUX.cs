/*
 * Numeric identifiers for boot SMP requests, grouped into info, get-option, set-option and action
 * codes. AUTHM and FWUPD appear as both info and action with different numbers.
 */
using BootTool.Model.Exchange;
using MyLogger;

namespace General.Protocols.SMP
{
    public enum BOOT_SMP_GET_INFO
    {
        ADDRESS = 5,
        AUTH_GET_RND_NUMBER = 24,
        SCSD = 50,
        FWUPD = 73,
        AUTHM = 74,
    }

    public enum BOOT_SMP_GET_OPTION
    {
        /// <summary>
        /// Get and set option codes are interleaved, from 462 to 465.
        /// </summary>
        BLINF = 462,
        MMMAP = 465,
    }

    public enum BOOT_SMP_SET_OPTION
    {
        SEG_DT = 463,
        SMMAP = 464,
    }

    public enum BOOT_SMP_ACTION
    {
        AUTH = 1,
        AUTHM = 78,
        SEGRG = 79,
        FWUPD = 80,
        OPEN_DIRECT_PORT_CMD = 81,
    }
}
