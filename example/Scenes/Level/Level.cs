// What the builders of the level scene share: the objects one part creates and another wires to.
using UnityEngine;

namespace Example.Scenes.Level
{
    public class Level
    {
        public GameManager gameManager;
        public GameObject player;
        public Camera playerCamera;
        // The director, which the spirit pools report to
        public DirectorSystemScript director;
        // The nine-candle ritual, whose hours turn the spirit pools on
        public NineSideGramBehaviour nineSideGram;
    }
}
