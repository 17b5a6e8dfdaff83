/*
 * Encodes and decodes SMP byte forms. Integers and buffers become a little-endian bit stream,
 * which is trimmed of redundant top bits and regrouped seven bits per byte, with 0x80 set on each
 * byte but the last. The Unpack methods read one such value from the front of a list and remove
 * the bytes consumed, so fields can be read in turn from one list. A CRC16, SLIP-style escaping
 * and little-endian 32-bit helpers complete the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BootTool.Model.Exchange
{
    internal class SmpDecoder
    {
        const int SMP_VAL_MASK = 0x7F;
        const int SMP_VAL_SHIFT = 7;

        /// <summary>
        /// Set on every packed byte that has another byte after it; a byte without it ends the
        /// value.
        /// </summary>
        const int SMP_DYN_FLAG = 0x80;
        const int SMP_DYN_BIAS = 7;

        const int SMP_CMD_MASK = 0x3F;
        const int SMP_VER_MASK = 0xC0;
        const int SMP_VER_BIAS = 6;

        const byte ByteEND = 0xC0;



        /// <summary>
        /// Example: 300 packs to AC 02. BitConverter gives the host byte order, which is low byte
        /// first on little-endian hosts.
        /// </summary>
        public static List<byte> PackSmpDynamValue64(UInt64 value64)
        {
            return PackSmpDynamBuffer(BitConverter.GetBytes(value64).ToList(), false);
        }
        public static List<byte> PackSmpDynamSign64(Int64 value64)
        {
            return PackSmpDynamBuffer(BitConverter.GetBytes(value64).ToList(), value64 < 0);
        }

        /// <summary>
        /// Drops top zero bits but never index 0, so a non-empty list keeps at least one bit.
        /// </summary>
        static void TrimLast0(ref List<byte> buffer)
        {
            if(buffer != null && buffer != null)
            {
                for(int i =  buffer.Count  - 1;  i > 0; i--)
                {
                    if (buffer[i] == 0)
                    {
                        buffer.RemoveAt(buffer.Count - 1);
                    }
                    else
                        break;
                }
            }
        }
        /// <summary>
        /// Example: -1 trims to the single bit 1.
        /// </summary>
        static void TrimLast1(ref List<byte> buffer)
        {
            if (buffer != null)
            {
                for (int i = buffer.Count - 1; i > 0; i--)
                {
                    if (buffer[i] == 1)
                    {
                        buffer.RemoveAt(buffer.Count - 1);
                    }
                    else
                        break;
                }
            }
        }

        public static List<byte> PackSmpDynamBuffer(List<byte> buffer, bool isSigned = false)
        {
            List<byte> iDstBuffer = new List<byte>();
            List<byte> iBitStuffingList = new List<byte>();

            byte iSrcByte = 0;

            foreach (var item in buffer)
            {
                iSrcByte = item;

                for(int i = 0; i < 8; i++)
                {
                    iBitStuffingList.Add((byte)((iSrcByte >> i) & 0x1));
                }
            }

            if(isSigned == true)
            {
                TrimLast1(ref iBitStuffingList);
            }
            else
            {
                TrimLast0(ref iBitStuffingList);
            }

            int bufferIndex = 0;
            byte myByte = 0;

            foreach (var item in iBitStuffingList)
            {
                iSrcByte = item;
                // A full group is written, flagged, only when another bit follows it, so the last
                // group is left in myByte when the loop ends.
                if (bufferIndex == SMP_VAL_SHIFT)
                {
                    iDstBuffer.Add((byte)(myByte | SMP_DYN_FLAG));

                    bufferIndex = 0;
                    myByte = 0;
                }

                myByte |= (byte)((iSrcByte  << bufferIndex));
                bufferIndex++;
            }

            if (isSigned == false)
            {
                if (bufferIndex != SMP_VAL_SHIFT)
                {
                    iDstBuffer.Add(myByte);
                }
                else
                {
                    // A full last group with bit 6 set would read back as negative, since the
                    // decoder takes bit 6 of the last byte as the sign, so an extra 00 follows: 64
                    // packs to C0 00.
                    if (iSrcByte == 1)
                    {
                        iDstBuffer.Add((byte)(myByte | SMP_DYN_FLAG));
                        iDstBuffer.Add((byte)0);
                    }
                    else
                        iDstBuffer.Add(myByte);
                }
            }
            else
            {
                // After TrimLast1 a full last group ends in 0, so an extra 7F carries the sign:
                // -65 packs to BF 7F.
                if (bufferIndex == SMP_VAL_SHIFT)
                {
                    iDstBuffer.Add((byte)(myByte | SMP_DYN_FLAG));
                    iDstBuffer.Add((byte)(SMP_VAL_MASK));
                }
                else
                {
                    // A partial last group gets ones above its bits, which sets bit 6 so the
                    // decoder sign-extends.
                    for (int i = bufferIndex; i < SMP_VAL_SHIFT; i++)
                    {
                        myByte |= (byte)(1 << i);
                    }
                    iDstBuffer.Add(myByte);
                }
            }

            return iDstBuffer;
        }

        /// <summary>
        /// Example: AC 02 gives 300 in both outputs; 7F gives u64 127 and s64 -1.
        /// </summary>
        public static void UnpackSmpDynamValue64(ref List<byte> pSrc, ref UInt64 u64, ref Int64 s64)
        {
            byte iSrc = 0;
            UInt64 iCurVal = 0;
            int iK = 0;

            for (iK = 0; iK < pSrc.Count; iK++)
            {
                iSrc = pSrc[iK];
                iCurVal |= (UInt64)(iSrc & SMP_VAL_MASK) << (SMP_VAL_SHIFT * iK);
                if ((iSrc & SMP_DYN_FLAG) == 0)
                    break;
            }

            u64 = iCurVal;
            s64 = (Int64)iCurVal;

            if ((iSrc & 0x40) > 0) // bit 6 is sign bit => negative value
                s64 |= ((Int64)(-1) << Math.Min(SMP_VAL_SHIFT * (iK + 1), 63)); // sign fills the bits above the iK + 1 groups read

            // Removes the bytes read, including the unflagged last one.
            pSrc.RemoveRange(0, iK + 1);
        }

        /// <summary>
        /// Rebuilds the bit stream of PackSmpDynamBuffer as whole bytes, low byte first: AC 02
        /// gives 2C 01. An empty source gives 00 and removes nothing.
        /// </summary>
        public static List<byte> UnpackSmpDynamBuffer(ref List<byte> pSrc)
        {
            List<byte> iList = new List<byte>();

            int srcLen = pSrc.Count;
            // Reuses the 0x80 constant as an output cap: reading stops once 128 bytes are filled.
            int dstLen = SMP_DYN_FLAG;
            UInt16 srcIdx = 0, curIdx = 0, srcData = 0;
            UInt16 bitPos = SMP_VAL_SHIFT; /* Bit offset in the dynam byte */



            if (srcLen > 0)
            {
                srcData = pSrc[srcIdx++];
            }
            iList.Add((byte)(srcData & SMP_VAL_MASK));
            bitPos = SMP_VAL_SHIFT;

            while (((srcData & SMP_DYN_FLAG) != 0) && srcIdx < srcLen)
            {
                srcData = pSrc[srcIdx++];
                UInt16 tmpValue = (UInt16)((srcData & SMP_VAL_MASK) << bitPos);
                iList[curIdx] |= (byte)(tmpValue & 0x00FF);

                bitPos += SMP_VAL_SHIFT;
                // Once bitPos passes 8, the high part of tmpValue starts the next output byte.
                if (bitPos >= (8))
                {
                    bitPos -= 8;
                    if (++curIdx >= dstLen)
                        break;

                    iList.Add(0);
                    iList[curIdx] = (byte)(tmpValue >> 8);
                }
            }

            pSrc.RemoveRange(0, srcIdx);

            return iList;
        }

        /// <summary>
        /// MSB-first CRC-16 with polynomial 0x8005, starting at 0 and with no final XOR, over the
        /// first len bytes of pBlock.
        /// </summary>
        public static UInt16 CalcCRC16_SMP(byte[] pBlock, int len)
        {
            int pbIdx = 0;
            UInt16 crc = 0;

            while (len-- > 0)
            {
                crc ^= (UInt16)((pBlock[pbIdx++]) << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (UInt16)(((crc & 0x8000) > 0) ? (crc << 1) ^ 0x8005 : (crc << 1));
                }
            }

            return crc;
        }

        /// <summary>
        /// SLIP-style: 0xDB becomes DB DD and 0xC0 becomes DB DC.
        /// </summary>
        public static List<byte> AddByteStuffing(List<byte> list)
        {
            List<byte> iDstList = new List<byte>();

            foreach (var item in list)
            {
                if (item == 0xDB)
                {
                    iDstList.Add(0xDB);
                    iDstList.Add(0xDD);
                }
                else if (item == 0xC0)
                {
                    iDstList.Add(0xDB);
                    iDstList.Add(0xDC);
                }
                else
                {
                    iDstList.Add(item);
                }
            }

            return iDstList;
        }

        /// <summary>
        /// Undoes AddByteStuffing. A DB not followed by DC or DD, and the final byte, are copied
        /// unchanged.
        /// </summary>
        public static List<byte> RemoveByteStuffing(List<byte> list)
        {
            List<byte> iDstList = new List<byte>();

            for (int i = 0; i < list.Count; i++)
            {
                if (i < (list.Count - 1))
                {
                    if (list[i] == 0xDB && list[i + 1] == 0xDC)
                    {
                        iDstList.Add(0xC0);
                        i++;
                    }
                    else if (list[i] == 0xDB && list[i + 1] == 0xDD)
                    {
                        iDstList.Add(0xDB);
                        i++;
                    }
                    else
                    {
                        iDstList.Add(list[i]);
                    }
                }
                else
                {
                    iDstList.Add(list[i]);
                }
            }


            return iDstList;
        }

        /// <summary>
        /// Appends low byte first: 0x12345678 adds 78 56 34 12.
        /// </summary>
        public static void SetUint32ToBuffer(uint value, ref List<byte> buffer)
        {
            buffer.Add((byte)((value) & 0xFF));
            buffer.Add((byte)(((value) & 0xFF00) >> 8));
            buffer.Add((byte)(((value) & 0xFF0000) >> 16));
            buffer.Add((byte)(((value) & 0xFF000000) >> 24));
        }

        /// <summary>
        /// Reverse of SetUint32ToBuffer; ofset + 3 must be below Count.
        /// </summary>
        public static uint GetUint32FromVector(List<byte> buffer, int ofset)
        {
            return (uint)(buffer[ofset + 0] & 0xFF) + ((uint)(buffer[ofset + 1] & 0xFF) << 8) + ((uint)(buffer[ofset + 2] & 0xFF) << 16) + ((uint)(buffer[ofset + 3] & 0xFF) << 24);
        }
    }
}
