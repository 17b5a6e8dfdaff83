/*
 * Builds SMP request payloads. Each factory sets the command kind, the atom code and, for most
 * set-option and action commands, an argument already packed by SmpDecoder. GetRequest then emits
 * the packed atom code followed by that argument. Commands that read a value carry only the atom
 * code, and ValueType plays no part in the request bytes.
 */
using System;
using System.Collections.Generic;

namespace BootTool.Model.Exchange
{
    public class SmpCommand
    {
        /// <summary>
        /// Argument in packed dynam form, filled only by the factory methods. It stays empty for
        /// get commands and for CreateAction, so those requests end after the atom code.
        /// </summary>
        private List<byte> _writeBuffer;

        public SmpCommandTypes Cmd;

        public SmpGetValuesType ValueType;

        public UInt32 AtomCode;

        public SmpCommand()
        {
            _writeBuffer = new List<byte>();
            Cmd = SmpCommandTypes.CMD_NONE;
            ValueType = SmpGetValuesType.SMP_VT_UINT;
            AtomCode = 0;
        }


        /// <summary>
        /// Example: CreateSetOptionUInt(5, 300) gives 05 from the atom code, then AC 02 from the
        /// value, so the request is 05 AC 02.
        /// </summary>
        public List<byte> GetRequest()
        {
            List<byte> iList = new List<byte>();

            iList.Clear();
            iList.AddRange(SmpDecoder.PackSmpDynamValue64(AtomCode));

            // CMD_GET_INFO, CMD_GET_OPTION and CMD_NONE fall through the switch and send only the
            // atom code.
            switch(Cmd)
            {
                case SmpCommandTypes.CMD_SET_OPTION:
                case SmpCommandTypes.CMD_PERFORM_ACTION:
                    iList.AddRange(_writeBuffer);
                break;
            }

            return iList;
        }


        public static SmpCommand CreateGetInfo(UInt32 atomCode, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_GET_INFO, ValueType = vt };
        }

        public static SmpCommand CreateGetOption(UInt32 atomCode, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_GET_OPTION, ValueType = vt };
        }

        public static SmpCommand CreateActionUInt(UInt32 atomCode, UInt64 value, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_PERFORM_ACTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamValue64(value)  };
        }
        /// <summary>
        /// Signed arguments go through PackSmpDynamSign64, which packs a value of 0 or more as
        /// unsigned and fills the unused bits of a negative one's last group with ones. Example: -5
        /// packs to 7B.
        /// </summary>
        public static SmpCommand CreateActionSInt(UInt32 atomCode, Int64 value, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_PERFORM_ACTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamSign64(value) };
        }
        /// <summary>
        /// An action with no argument: the request is just the packed atom code.
        /// </summary>
        public static SmpCommand CreateAction(UInt32 atomCode, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_PERFORM_ACTION, ValueType = vt };
        }

        /// <summary>
        /// The buffer is packed as one bit stream, low byte first, with trailing zero bits trimmed,
        /// so the decoded buffer can come back shorter than the one given.
        /// </summary>
        public static SmpCommand CreateActionBuffer(UInt32 atomCode, List<byte> buffer, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_PERFORM_ACTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamBuffer(buffer) };
        }

        public static SmpCommand CreateSetOptionBuffer(UInt32 atomCode, List<byte> buffer, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_SET_OPTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamBuffer(buffer) };
        }

        /// <summary>
        /// Packed the same way as CreateActionUInt's argument; 0 becomes the single byte 00.
        /// </summary>
        public static SmpCommand CreateSetOptionUInt(UInt32 atomCode, UInt64 value, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_SET_OPTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamValue64(value)  };
        }
        public static SmpCommand CreateSetOptionSInt(UInt32 atomCode, Int64 value, SmpGetValuesType vt = SmpGetValuesType.SMP_VT_UINT)
        {
            return new SmpCommand() { AtomCode = atomCode, Cmd = SmpCommandTypes.CMD_SET_OPTION, ValueType = vt, _writeBuffer = SmpDecoder.PackSmpDynamSign64(value) };
        }

    }
}
