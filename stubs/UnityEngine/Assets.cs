// Stand-in for Unity's ScriptableObject and TextAsset (UnityEngine): data assets loaded from Resources.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(System.Type type)
		{
			ScriptableObject so = (ScriptableObject)System.Activator.CreateInstance(type, true);
			so.name = "";
			Engine.Message(so, "Awake");
			Engine.Message(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}

		public override string ToString()
		{
			return content;
		}
	}
}
