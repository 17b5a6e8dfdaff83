/*
 * Contract for a frame that holds named validity flags and builds SMS texts for each link kind.
 */
using System.Collections.Generic;

namespace JaltaRen.utils.Other
{

    public interface IFrame
    {
        Dictionary<string, bool> ValidCollection { get; set; }
        bool ValidResultReturn();
        void RefreshLangDictionary();

        /// <summary>
        /// Each builder takes a password and returns a list of SMS texts.
        /// </summary>
        List<string> CreateSmsTextForDirect(string password);
        List<string> CreateSmsTextForModem(string password);
        List<string> CreateSmsTextForTCP(string password);
    }
}
