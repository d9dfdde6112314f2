// Stand-in for the EasyFont text-mesh component: keeps the text it is given.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string Text;
}
