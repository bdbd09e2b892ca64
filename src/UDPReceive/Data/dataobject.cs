/*
 * Common contract for decoded packet records, each identified by name.
 */
namespace Mivatix.Slingshot.UDPReceive.Data
{
    public interface dataobject
    {
        string getName();
        string toString();
    }
}
