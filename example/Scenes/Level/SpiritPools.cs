// The spirit pools of the level, each with a prefab carrying its real spirit classes.
namespace Example.Scenes.Level
{
    public static class SpiritPools
    {
        public static void Build(Level level)
        {
        }
    }
}
