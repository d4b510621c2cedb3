/*
 * Base type for entities; it carries only a string entity_id.
 */
namespace WPFLauncher.Code
{
    public class EntityBase
    {
        public string entity_id { get; set; }
    }
}
