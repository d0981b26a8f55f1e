// Stand-in for the in-game log viewer: keeps whether it is shown; nothing is drawn.
using UnityEngine;

public class InGameLog : MonoBehaviour
{
	public bool show = true;
}
