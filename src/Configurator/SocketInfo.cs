/*
 * Plain data holder for one candidate endpoint: its Id and its IP and port as text.
 */
namespace Mivatix.Slingshot.Configurator
{
    public class SocketInfo
    {
        public int Id { get; set; }
        public string Ip { get; set; }
        public string Port { get; set; }
    }
}
