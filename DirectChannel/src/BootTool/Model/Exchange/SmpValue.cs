/*
 * Holds one decoded reply value. CreateValue reads a single field of the requested kind from the
 * front of the received list through SmpDecoder and consumes its bytes, leaving the rest for the
 * next call.
 */
using System;
using System.Collections.Generic;

namespace BootTool.Model.Exchange
{
    public class SmpValue
    {
        public UInt32 ErrorCode;

        public SmpGetValuesType ValueType;

        public List<byte> Buffer { get; set; }
        public UInt64 UInt { get; set; }
        public Int64 SInt { get; set; }

        public Double DoubleValue { get; set; }

        public SmpValue()
        {
           
        }

        /// <summary>
        /// Only the member matching vt is set, and the others keep 0 or an empty list. ErrorCode
        /// and DoubleValue stay 0, and any other vt leaves the list untouched.
        /// </summary>
        public static SmpValue CreateValue(SmpGetValuesType vt, ref List<byte> recivedBuffer)
        {
            SmpValue _smpValue = new SmpValue() { UInt = 0, SInt = 0, DoubleValue = 0, ValueType = vt, ErrorCode = 0, Buffer = new List<byte>() };



            UInt64 iValue = 0;
            Int64 iSignValue = 0;

            switch(vt)
            {
                case SmpGetValuesType.SMP_VT_UINT:
                    SmpDecoder.UnpackSmpDynamValue64(ref recivedBuffer, ref iValue, ref iSignValue);
                    _smpValue.UInt = iValue;
                    break;
                case SmpGetValuesType.SMP_VT_SINT:
                    SmpDecoder.UnpackSmpDynamValue64(ref recivedBuffer, ref iValue, ref iSignValue);
                    _smpValue.SInt = iSignValue;
                    break;
                case SmpGetValuesType.SMP_VT_BUFFER:
                    _smpValue.Buffer = SmpDecoder.UnpackSmpDynamBuffer(ref recivedBuffer);
                    break;
            } 
            

            return _smpValue;
        }




    }
}
