/*
 * Names the two link kinds: a direct channel or a modem.
 */
namespace JaltaRen
{
    public enum ConnectionType
    {
        DirectChannel,
        Modem
    }
}
