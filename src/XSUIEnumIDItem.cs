/*
 * Attaches one serialized string, enumID, to a GameObject; it has no behavior.
 */
using UnityEngine;

[AddComponentMenu("Renvanix/UI/XSUIEnumIDItem")]
public class XSUIEnumIDItem : MonoBehaviour
{
	public string enumID;
}
