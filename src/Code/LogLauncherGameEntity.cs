/*
 * Log entity that adds a type string and a data string to entity_id.
 */
namespace WPFLauncher.Code
{
    public class LogLauncherGameEntity : EntityBase
    {
        public string type { get; set; }
        public string data { get; set; }
    }
}
