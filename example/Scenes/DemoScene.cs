// "RoomDemo", the prequel's demo level, and "Prequal End Loading Scene" that its end leads to.
namespace Example.Scenes
{
    public static class DemoScene
    {
        public static void Build()
        {
        }

        public static void BuildPrequalEnd()
        {
        }
    }
}
