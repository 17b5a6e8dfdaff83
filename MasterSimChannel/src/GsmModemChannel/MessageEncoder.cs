/*
 * Turns decoded SMS messages read from a modem into readable, localized text blocks.
 * MessagesToText builds one string per message: a header with index, storage and status, followed
 * by the body from GetMessageDetaile. GetMessageDetaile branches on the runtime PDU type: outgoing
 * submit, incoming deliver, or status report. Outgoing messages show their user data as hex, and
 * incoming ones show their decoded text.
 */
using ModemComm.GsmCommunication;
using ModemComm.PduConverter;
using ResourcesLib.Properties;
using System.Collections.Generic;
using System.Text;

using System;

namespace GsmModemChannel
{
    public static class MessageEncoder
    {
        /// <summary>
        /// Separator line that closes each detail block; it is also appended once more by the
        /// single-message overload.
        /// </summary>
        const string SMS_TEXT_LINE = "-------------------------------------------------------------------";

        /// <summary>
        /// Maps a message status to its localized label. Any value outside the five handled cases
        /// gives the Undefined text followed by the enum's own name in parentheses.
        /// </summary>
        private static string StatusToString(PhoneMessageStatus status)
        {
            switch (status)
            {
                case PhoneMessageStatus.All:
                    return Resources.Everything;
                case PhoneMessageStatus.ReceivedRead:
                    return Resources.Read;
                case PhoneMessageStatus.ReceivedUnread:
                    return Resources.Unread;
                case PhoneMessageStatus.StoredSent:
                    return Resources.SentBy;
                case PhoneMessageStatus.StoredUnsent:
                    return Resources.NotSent;
                default:
                    return Resources.Undefined + " (" + status.ToString() + ")";
            }
        }

        /// <summary>
        /// Returns one entry per message, in the order of the input array. An empty array gives an
        /// empty list, and a null array throws on messages.Length.
        /// </summary>
        public static List<string> MessagesToText(DecodedShortMessage[] messages)
        {
            List<string> stringMessages = new List<string>();
            StringBuilder str = new StringBuilder();
            str.AppendLine(String.Format("{0}: {1}", Resources.LngMessageCount, messages.Length));
            str.AppendLine(SMS_TEXT_LINE);
            foreach (DecodedShortMessage message in messages)
            {
                // The builder is emptied before each message so that every list entry holds only
                // that message's lines.
                str.Clear();
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_IndexFormat, message.Index));
                str.AppendLine(Resources.Lng_SavedInFormat + ": " + message.Storage);
                str.AppendLine(Resources.Lng_MessageStatusFormat + ": " + StatusToString(message.Status));
                // Index, storage and status come from the DecodedShortMessage wrapper, and the
                // rest comes from its PDU.
                str.Append(GetMessageDetaile(message.Data));
                stringMessages.Add(str.ToString());
            }

            return stringMessages;
        }

        /// <summary>
        /// Appends only the PDU detail block to the caller's builder, without the index, storage
        /// and status header. Because every known PDU type already ends its block with a separator,
        /// these messages end with two separator lines.
        /// </summary>
        public static void MessagesToText(DecodedShortMessage message, ref StringBuilder str)
        {
            str.Append(GetMessageDetaile(message.Data));

            str.AppendLine(SMS_TEXT_LINE);
        }

        /// <summary>
        /// Picks the layout by the PDU's runtime type. Unknown types get a single line with their
        /// type name and no separator.
        /// </summary>
        private static string GetMessageDetaile(SmsPdu pdu)
        {
            StringBuilder str = new StringBuilder();
            if (pdu is SmsSubmitPdu)
            {
                SmsSubmitPdu p = (SmsSubmitPdu)pdu;

                str.AppendLine(Resources.Lng_OutgoingMessage);
                str.AppendLine(Resources.Lng_Recipient + ": " + p.DestinationAddress);
                str.AppendLine(Resources.Lng_MessageText + ":");
                StringBuilder temp = new StringBuilder();
                // User data is written as two uppercase hex digits per byte, so the bytes 0x01 and
                // 0x31 become "0131". LoadFromStorage in the channel uses the same hex form.
                foreach (byte b in p.UserData)
                {
                    temp.Append(b.ToString("X2"));
                }
                str.AppendLine(temp.ToString());
                str.AppendLine(SMS_TEXT_LINE);
            }
            else if (pdu is SmsDeliverPdu)
            {
                SmsDeliverPdu p = (SmsDeliverPdu)pdu;
                str.AppendLine(Resources.Lng_Incoming);
                str.AppendLine(Resources.Lng_Sender + ": " + p.OriginatingAddress);
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_DepartureDate, p.SCTimestamp));
                str.AppendLine(Resources.Lng_MessageText);
                // Incoming messages show UserDataText, which is the already decoded text rather
                // than the raw bytes.
                str.AppendLine(p.UserDataText);
                str.AppendLine(SMS_TEXT_LINE);
            }
            else if (pdu is SmsStatusReportPdu)
            {
                SmsStatusReportPdu p = (SmsStatusReportPdu)pdu;

                str.AppendLine(Resources.Lng_StatusMain);
                str.AppendLine(Resources.Lng_Recipient + ": " + p.RecipientAddress);
                // Status, discharge time and message reference are printed with their default
                // ToString form.
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_Status, p.Status));
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_Timestamp, p.DischargeTime));
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_MessageRef, p.MessageReference));
                str.AppendLine(SMS_TEXT_LINE);
            }
            else
            {
                str.AppendLine(String.Format("{0}: {1}", Resources.Lng_UnknownMessageType, pdu.GetType()));
            }

            return str.ToString();
        }
    }
}
