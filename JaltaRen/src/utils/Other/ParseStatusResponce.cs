/*
 * View model holding a nested list of strings and separators for line breaks and runs of spaces;
 * its constructor sets nothing up.
 */
using System.Collections.Generic;
using MVVMSupport;

namespace JaltaRen.utils.Other
{
    public class ParseStatusResponce : ViewModelBase
    {
        List<List<string>> _ParseString = new List<List<string>>();
        string[] StateSplitSeparator = { "\r\n", " ", "  " };
        public ParseStatusResponce()
        {
        }
    }
}
