// Stand-in for Unity's UnityEngine.Renderer, SpriteRenderer (with SpriteDrawMode), ParticleSystem,
// Collider2D (PolygonCollider2D, BoxCollider2D) and Canvas. Nothing is drawn or simulated: each
// keeps what it is told. An enabled collider is what lets the engine driver's clicks and hovers
// reach an object.
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        /// <summary>
        /// Only Simple here; Unity also has Sliced and Tiled.
        /// </summary>
        Simple = 0
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode = SpriteDrawMode.Simple;
        public Vector2 size;
    }

    // Plays from Play on (a looping system, Unity's default).
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }
}
