// Stand-in for the HUD frame-rate counter: shown while enabled; nothing is drawn.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
}
