// "Main Gameplay Environment": the house, as plain as the code allows: a floor (tagged Floor) and four walls
// (tagged wall) around the player's start at the origin, which the noise agents knock on and the spawners snap to.
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class HouseBuilder
    {
        public static void Build()
        {
            Transform house = SceneKit.New("House").transform;
            Block("Floor", "Floor", house, new Vector3(0f, -0.1f, 5f), new Vector3(30f, 0.2f, 30f));
            Block("North Wall", "wall", house, new Vector3(0f, 1.5f, 20f), new Vector3(30f, 3f, 0.2f));
            Block("South Wall", "wall", house, new Vector3(0f, 1.5f, -10f), new Vector3(30f, 3f, 0.2f));
            Block("East Wall", "wall", house, new Vector3(15f, 1.5f, 5f), new Vector3(0.2f, 3f, 30f));
            Block("West Wall", "wall", house, new Vector3(-15f, 1.5f, 5f), new Vector3(0.2f, 3f, 30f));
            HouseProps.Build(house);
        }

        static void Block(string name, string tag, Transform house, Vector3 position, Vector3 size)
        {
            BoxCollider block = SceneKit.Add<BoxCollider>(name, house);
            block.tag = tag;
            block.transform.position = position;
            block.size = size;
        }
    }
}
