// Stand-in for Unity UI's Text: keeps the text it is given.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}
