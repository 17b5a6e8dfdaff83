/*
 * Enums for link profile, protocol and security level; their implicit values start at zero.
 */
namespace DirectChannel
{
	public enum CommProf
	{
		Hdlc,
		Wrapper,
	}

	public enum ProtocolType
	{
		Mek,
		Spds,
		Cas,
		Smp,
	}

	public enum SecureLevel
	{
		High,
		Gmac,
	}
}
