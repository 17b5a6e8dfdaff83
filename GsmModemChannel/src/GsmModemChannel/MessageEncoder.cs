/*
 * Turns decoded SMS messages into localized plain-text blocks for display or logging. The array
 * overload of MessagesToText returns one string per message, and each string holds the index,
 * storage and status lines followed by a PDU detail block. The single-message overload appends
 * only the detail block to a builder the caller supplies. GetMessageDetaile picks the layout from
 * the PDU's concrete type, and StatusToString turns the stored status into a localized label.
 */
using ModemComm.GsmCommunication;
using ModemComm.PduConverter;
using ResourcesLib.Properties;
using System;
using System.Collections.Generic;
using System.Text;

namespace GsmModemChannel
{
	public static class MessageEncoder
	{

        /// <summary>
        /// Known statuses map to their own resource strings; any other value falls back to the
        /// Undefined label with the enum's ToString text in parentheses.
        /// </summary>
        private static string StatusToString(PhoneMessageStatus status)
        {
            switch (status)
            {
                case PhoneMessageStatus.All:
                    {
                        return Resources.Everything;
                    }
                case PhoneMessageStatus.ReceivedRead:
                    {
                        return Resources.Read;
                    }
                case PhoneMessageStatus.ReceivedUnread:
                    {
                        return Resources.Unread;
                    }
                case PhoneMessageStatus.StoredSent:
                    {
                        return Resources.SentBy;
                    }
                case PhoneMessageStatus.StoredUnsent:
                    {
                        return Resources.NotSent;
                    }
                default:
                    {
                        return (Resources.Undefined + " (" + status.ToString() + ")");
                    }
            }
        }

        /// <summary>
        /// Separator written after each known PDU detail block and after the count header.
        /// </summary>
        private const string SMS_TEXT_LINE = "-------------------------------------------------------------------";

        /// <summary>
        /// An empty array gives an empty list: the count header is built but never added, because
        /// entries are added only inside the loop.
        /// </summary>
        public static List<string> MessagesToText(DecodedShortMessage[] messages)
        {
            var villages = new List<string>();
            var str = new StringBuilder();
            str.AppendLine(string.Format("{0}: {1}", Resources.LngMessageCount, messages.Length));
            str.AppendLine(SMS_TEXT_LINE);
            foreach (var message in messages)
            {
                str.AppendLine(string.Format(Resources.Lng_IndexFormat, message.Index));
                str.AppendLine(string.Format(Resources.Lng_SavedInFormat, message.Storage));
                str.AppendLine(string.Format(Resources.Lng_MessageStatusFormat, StatusToString(message.Status)));
                // For submit, deliver and status-report PDUs the detail block already ends with a
                // separator line; for an unknown type it ends with no separator.
                str.Append(GetMessageDetaile(message.Data));
                villages.Add(str.ToString());
                // Cleared after each entry, so the count header opens the first one.
                str.Clear();
            }
            return villages;
        }

        /// <summary>
        /// Adds no index, storage or status lines, so several messages can be collected into one
        /// builder; for known PDU types each one ends with two separator lines, one from
        /// GetMessageDetaile and one here.
        /// </summary>
        public static void MessagesToText(DecodedShortMessage message, ref StringBuilder str)
        {
            str.Append(GetMessageDetaile(message.Data));
            str.AppendLine(SMS_TEXT_LINE);
        }

        /// <summary>
        /// Checks the concrete PDU type in a fixed order and falls through to the unknown-type
        /// line; a null pdu matches no branch and throws at pdu.GetType().
        /// </summary>
        private static string GetMessageDetaile(SmsPdu pdu)
        {

            var str = new StringBuilder();
            if (pdu is SmsSubmitPdu)
            {
                var pdu2 = (SmsSubmitPdu)pdu;
                str.AppendLine(Resources.Lng_OutgoingMessage);
                str.AppendLine(Resources.Lng_Recipient + ": " + pdu2.DestinationAddress);
                str.AppendLine(Resources.Lng_MessageText + ":");
                var builder = new StringBuilder();
                // Outgoing text is shown as raw user-data bytes, two uppercase hex digits each, so
                // bytes 0x48 and 0x0A print as "480A".
                foreach (byte num in pdu2.UserData)
                {
                    builder.Append(num.ToString("X2"));
                }
                str.AppendLine(builder.ToString());
                str.AppendLine(SMS_TEXT_LINE);
            }
            else if (pdu is SmsDeliverPdu)
            {
                var pdu3 = (SmsDeliverPdu)pdu;
                str.AppendLine(Resources.Lng_Incoming);
                str.AppendLine(Resources.Lng_Sender + ": " + pdu3.OriginatingAddress);

                str.AppendLine(string.Format("{0}: {1}", Resources.Lng_DepartureDate, pdu3.SCTimestamp));
                str.AppendLine(Resources.Lng_MessageText + "");
                // Incoming messages show the decoded text rather than the bytes.
                str.AppendLine(pdu3.UserDataText);
                str.AppendLine(SMS_TEXT_LINE);
            }
            else if (pdu is SmsStatusReportPdu)
            {
                var pdu4 = (SmsStatusReportPdu)pdu;
                str.AppendLine(Resources.Lng_StatusMain);
                str.AppendLine(Resources.Lng_Recipient + ": " + pdu4.RecipientAddress);
                str.AppendLine(string.Format("{0}: {1}", Resources.Lng_Status, pdu4.Status));
                str.AppendLine(string.Format(Resources.Lng_Timestamp, pdu4.DischargeTime));
                str.AppendLine(string.Format("{0}: {1}", Resources.Lng_MessageRef, pdu4.MessageReference));
                str.AppendLine(SMS_TEXT_LINE);
            }
            else
            {
                // The line names the runtime type of the PDU.
                str.AppendLine(string.Format(Resources.Lng_UnknownMessageType, pdu.GetType()));
            }
            return str.ToString();
        }
    }

}
