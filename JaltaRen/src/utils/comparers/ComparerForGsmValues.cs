/*
 * Orders IGsmValue items ascending by ShowIndex, returning -1, 0 or 1; a null item throws when its
 * ShowIndex is read.
 */
using System.Collections.Generic;

using ModulLib;

namespace JaltaRen.utils.comparers
{
    public class ComparerForGsmValues : IComparer<IGsmValue>
    {
        public int Compare(IGsmValue Value1, IGsmValue Value2)
        {
            var _v1 = Value1.ShowIndex;
            var _v2 = Value2.ShowIndex;

            if (_v1 > _v2) return 1;
            if (_v1 < _v2) return -1;

            return 0;
        }
    }
}
