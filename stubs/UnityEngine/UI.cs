// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image, RawImage, Text; state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		private Material mat;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		// Each graphic gets its own blank material on first use.
		public virtual Material material
		{
			get
			{
				if (ReferenceEquals(mat, null))
				{
					mat = new Material();
					mat.name = "Default UI Material";
				}
				return mat;
			}
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		[SerializeField]
		private float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		// Missing art has no size of its own, so the rect keeps its size.
		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}
}
