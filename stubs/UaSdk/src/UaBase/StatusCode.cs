// Stand-in for the status code types of the OPC UA SDK base (NormeTra.UaBase): StatusCode, StatusCodes,
// StatusException. Written from the calls in NormeTra.UaBase/NormeTra.UaClient/JetControls; the numeric codes are those of the OPC UA specification.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace NormeTra.UaBase
{
    /// <summary>The OPC UA status codes used by the callers (values from the OPC UA specification).</summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint Bad = 0x80000000;
        public const uint GoodSubscriptionTransferred = 0x002D0000;
        public const uint GoodCallAgain = 0x00A90000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadEncodingError = 0x80060000;
        public const uint BadDecodingError = 0x80070000;
        public const uint BadUnknownResponse = 0x80090000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadShutdown = 0x800C0000;
        public const uint BadServerHalted = 0x800E0000;
        public const uint BadNothingToDo = 0x800F0000;
        public const uint BadCertificateInvalid = 0x80120000;
        public const uint BadSecurityChecksFailed = 0x80130000;
        public const uint BadCertificateTimeInvalid = 0x80140000;
        public const uint BadCertificateIssuerTimeInvalid = 0x80150000;
        public const uint BadCertificateHostNameInvalid = 0x80160000;
        public const uint BadCertificateUriInvalid = 0x80170000;
        public const uint BadCertificateUseNotAllowed = 0x80180000;
        public const uint BadCertificateIssuerUseNotAllowed = 0x80190000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadCertificateRevocationUnknown = 0x801B0000;
        public const uint BadCertificateIssuerRevocationUnknown = 0x801C0000;
        public const uint BadCertificateRevoked = 0x801D0000;
        public const uint BadCertificateIssuerRevoked = 0x801E0000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadSecureChannelIdInvalid = 0x80220000;
        public const uint BadNonceInvalid = 0x80240000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadSessionNotActivated = 0x80270000;
        public const uint BadSubscriptionIdInvalid = 0x80280000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadNoContinuationPoints = 0x804B0000;
        public const uint BadSecurityPolicyRejected = 0x80550000;
        public const uint BadUserSignatureInvalid = 0x80570000;
        public const uint BadApplicationSignatureInvalid = 0x80580000;
        public const uint BadTooManyPublishRequests = 0x80780000;
        public const uint BadNoSubscription = 0x80790000;
        public const uint BadMessageNotAvailable = 0x807B0000;
        public const uint BadSecureChannelClosed = 0x80860000;
        public const uint BadSequenceNumberInvalid = 0x80880000;
        public const uint BadConfigurationError = 0x80890000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadNoData = 0x809B0000;
        public const uint BadInvalidArgument = 0x80AB0000;
        public const uint BadDisconnect = 0x80AD0000;
        public const uint BadInvalidState = 0x80AF0000;
        public const uint BadOperationAbandoned = 0x80B30000;
        public const uint BadSecurityModeInsufficient = 0x80E60000;

        private static Dictionary<uint, string> s_names;

        /// <summary>Returns the symbolic name of a code, or null if it is not one of the constants above.</summary>
        public static string GetName(uint code)
        {
            if (s_names == null)
            {
                var names = new Dictionary<uint, string>();
                foreach (FieldInfo field in typeof(StatusCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsLiteral) names[(uint)field.GetValue(null)] = field.Name;
                }
                s_names = names;
            }
            string name;
            return s_names.TryGetValue(code & 0xFFFF0000, out name) ? name : null;
        }
    }

    /// <summary>A status code with an optional message and the exception that caused it.</summary>
    [Serializable]
    public struct StatusCode
    {
        private uint m_code;
        private string m_message;
        private Exception m_innerException;

        public StatusCode(uint code) { m_code = code; m_message = null; m_innerException = null; }

        public StatusCode(uint code, string format, params object[] args)
            : this(code)
        {
            m_message = Format(format, args);
        }

        public StatusCode(Exception e, uint code, string format, params object[] args)
            : this(code)
        {
            m_message = Format(format, args);
            m_innerException = e;
        }

        public StatusCode(Exception e)
            : this(CodeOf(e, StatusCodes.BadUnexpectedError))
        {
            m_message = e != null ? e.Message : null;
            m_innerException = e;
        }

        /// <summary>The result of one operation of a service call, with the text of its diagnostic info.</summary>
        public StatusCode(StatusCode code, int index, IList<DiagnosticInfo> diagnosticInfos, IList<string> stringTable)
            : this(code.Code)
        {
            m_message = code.m_message;
            m_innerException = code.m_innerException;

            if (diagnosticInfos != null && index >= 0 && index < diagnosticInfos.Count && diagnosticInfos[index] != null)
            {
                string text = diagnosticInfos[index].GetText(stringTable);
                if (!String.IsNullOrEmpty(text)) m_message = text;
            }
        }

        public uint Code { get { return m_code; } set { m_code = value; } }
        public uint CodeBits { get { return m_code & 0xFFFF0000; } }
        public Exception InnerException { get { return m_innerException; } }

        /// <summary>The message given with the code, else its symbolic name.</summary>
        public string Message
        {
            get
            {
                if (!String.IsNullOrEmpty(m_message)) return m_message;
                return StatusCodes.GetName(m_code) ?? String.Format("0x{0:X8}", m_code);
            }
        }

        public bool IsGood() { return (m_code & 0xC0000000) == 0; }
        public bool IsBad() { return (m_code & 0x80000000) != 0; }
        public static bool IsGood(StatusCode code) { return code.IsGood(); }
        public static bool IsBad(StatusCode code) { return code.IsBad(); }

        public static implicit operator StatusCode(uint code) { return new StatusCode(code); }
        public static explicit operator uint(StatusCode code) { return code.m_code; }
        public static bool operator ==(StatusCode a, StatusCode b) { return a.m_code == b.m_code; }
        public static bool operator !=(StatusCode a, StatusCode b) { return a.m_code != b.m_code; }
        public static bool operator ==(StatusCode a, uint b) { return a.m_code == b; }
        public static bool operator !=(StatusCode a, uint b) { return a.m_code != b; }

        public override bool Equals(object obj)
        {
            if (obj is StatusCode) return ((StatusCode)obj).m_code == m_code;
            if (obj is uint) return (uint)obj == m_code;
            return false;
        }

        public override int GetHashCode() { return m_code.GetHashCode(); }

        public override string ToString()
        {
            string name = StatusCodes.GetName(m_code) ?? String.Format("0x{0:X8}", m_code);
            return String.IsNullOrEmpty(m_message) ? name : name + " [" + m_message + "]";
        }

        /// <summary>The text of the code; with details, followed by the messages of the exceptions that caused it.</summary>
        public string ToString(bool includeDetails)
        {
            StringBuilder buffer = new StringBuilder(ToString());
            if (includeDetails)
            {
                for (Exception e = m_innerException; e != null; e = e.InnerException) buffer.Append(" > ").Append(e.Message);
            }
            return buffer.ToString();
        }

        private static uint CodeOf(Exception e, uint defaultCode)
        {
            StatusException se = e as StatusException;
            return se != null ? se.StatusCode.Code : defaultCode;
        }

        internal static string Format(string format, object[] args)
        {
            if (format == null) return null;
            if (args == null || args.Length == 0) return format;
            try { return String.Format(System.Globalization.CultureInfo.InvariantCulture, format, args); }
            catch (FormatException) { return format; }
        }
    }

    /// <summary>An exception that carries an OPC UA status code.</summary>
    [Serializable]
    public class StatusException : Exception
    {
        private StatusCode m_statusCode;

        public StatusException(uint code) : this(new StatusCode(code)) { }

        public StatusException(StatusCode error)
            : base(error.Message, error.InnerException)
        {
            m_statusCode = error;
        }

        public StatusException(uint code, string format, params object[] args)
            : this(new StatusCode(code, format, args)) { }

        public StatusException(Exception e, uint code) : this(e, code, e != null ? e.Message : null) { }

        public StatusException(Exception e, uint code, string format, params object[] args)
            : base(StatusCode.Format(format, args), e)
        {
            m_statusCode = new StatusCode(code, StatusCode.Format(format, args));
        }

        public StatusCode StatusCode { get { return m_statusCode; } }
    }
}
