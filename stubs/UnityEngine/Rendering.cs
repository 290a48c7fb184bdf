// Stand-in for the Unity engine API (not Unity; renders nothing): Camera, renderers, ParticleSystem,
// BoxCollider2D, Material, Shader, TextMesh, Sprite and Resources. They only keep their state.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Components that only keep the values set on them, with nothing drawn; Camera.main scans the
    /// engine loop's objects on each read, and Resources.Load makes blank sprites.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in EngineLoop.AllObjects())
                {
                    if (gameObject.tag != "MainCamera" || !gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component component in gameObject._components)
                    {
                        if (component is Camera camera && camera.enabled && !camera._destroyed)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material _material;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material material
        {
            // Gives the stored Material itself, shared with whatever else holds it; Unity's getter
            // instead makes and returns a copy owned by this renderer.
            get { return _material; }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Sprite _sprite;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = new Vector3[0];
        [SerializeField] private Color _startColor = Color.white;
        [SerializeField] private Color _endColor = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public Color startColor
        {
            get { return _startColor; }
            set { _startColor = value; }
        }

        public Color endColor
        {
            get { return _endColor; }
            set { _endColor = value; }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetColors(Color start, Color end)
        {
            _startColor = start;
            _endColor = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return _positions[index];
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private bool _enableEmission = true;

        public bool enableEmission
        {
            get { return _enableEmission; }
            set { _enableEmission = value; }
        }
    }

    public class BoxCollider2D : Behaviour
    {
        [SerializeField] private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }
    }

    public class TextMesh : Component
    {
        [SerializeField] private string _text = "";
        [SerializeField] private Color _color = Color.white;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Shader : Object
    {
        private Shader()
        {
        }

        // Any name is found: the shader only keeps it.
        public static Shader Find(string name)
        {
            // Unlike Unity, which gives null for a name it cannot find, every call here gives a
            // new Shader.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Shader shader { get; set; }

        public Color color { get; set; }
    }

    // A blank placeholder: there is no art, only the name and the path it was loaded from.
    public class Sprite : Object
    {
        internal Sprite()
        {
        }

        // Stand-in only: the Resources path the sprite was loaded from.
        public string Path { get; internal set; }
    }

    public static class Resources
    {
        // A Sprite path always loads (a new blank Sprite named after the last path segment that keeps
        // the path); other types have nothing to load and give null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Any non-empty path gives a sprite here, while Unity gives null when no asset is at
            // that path.
            var sprite = new Sprite { name = path.Substring(path.LastIndexOf('/') + 1), Path = path };
            return (T)(Object)sprite;
        }
    }
}
