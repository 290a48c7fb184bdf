// Stand-in for the Unity engine API (not Unity; renders nothing): the UI components. They keep what a
// player would see (texts, colours, sprites, fill amounts) as plain state.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";
        [SerializeField] private int _fontSize = 14;

        // Never null: null is kept as "".
        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        // A rough measure, as no font is drawn: each character 0.6 of the font size wide, each line
        // 1.2 of it high.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * _fontSize * 0.6f;
            }
        }

        public virtual float preferredHeight
        {
            get { return Lines().Length * _fontSize * 1.2f; }
        }

        private string[] Lines()
        {
            return _text.Length == 0 ? new string[0] : _text.Replace("\r\n", "\n").Split('\n');
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        // Clamped to [0, 1].
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Image _image;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        // The Image on the same object unless one is set.
        public Image image
        {
            get { return _image ? _image : GetComponent<Image>(); }
            set { _image = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        // Never null. Nothing presses the button: callers invoke onClick themselves.
        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value ?? new ButtonClickedEvent(); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [SerializeField] private string _text = "";
        [SerializeField] private ContentType _contentType;
        [SerializeField] private Graphic _placeholder;

        // Never null: null is kept as "".
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public ContentType contentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public Graphic placeholder
        {
            get { return _placeholder; }
            set { _placeholder = value; }
        }
    }
}
