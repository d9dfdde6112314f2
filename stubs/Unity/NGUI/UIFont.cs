// Stand-in for NGUI's UIFont: a bitmap font asset known only by its name.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
