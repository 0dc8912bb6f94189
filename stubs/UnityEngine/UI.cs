// Stand-in for Unity's uGUI (UnityEngine.UI): the widgets keep their state (text, sprite, colour,
// interactable, value) and describe it for StandIn.Show; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike uGUI, whose image property returns the target graphic as an Image (or null) and whose
	/// setter sets the target graphic, this getter finds or adds an Image component on the object,
	/// and the setter ignores its value.
	/// </summary>
	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour, IShown
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual string Describe() { return color.a == 0f ? "(transparent)" : null; }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public override string Describe()
		{
			string d = sprite != null ? "[image " + sprite.name + "]" : null;
			if (color != Color.white) d += " color=" + color;
			return d;
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public override string Describe() { return "\"" + text + "\"" + (color.a == 0f ? " (transparent)" : ""); }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		// As uGUI's setter, which reaches gameObject: a destroyed widget throws.
		public bool interactable { get { return m_Interactable; } set { if (m_Destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); m_Interactable = value; } }
		public Image image { get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); } set { } }
	}

	public class Button : Selectable, IShown
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public string Describe() { return interactable ? "[button]" : "[button disabled]"; }
	}

	public class Slider : Selectable, IShown
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		public float value;
		public string Describe() { return "[slider " + value.ToString("0.###") + " of " + minValue + ".." + maxValue + "]"; }
	}

	public class InputField : Selectable, IShown
	{
		public string text = "";
		public string Describe() { return "[input \"" + text + "\"]"; }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition = 1f;
	}
}
