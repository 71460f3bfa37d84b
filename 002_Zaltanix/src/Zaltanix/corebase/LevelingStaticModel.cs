/*
 * A template whose only field is its id.
 */
namespace zaltanix.corebase
{
    public class LevelingStaticModel
    {
        public string id;
    }
}
