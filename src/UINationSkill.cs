using UnityEngine;

/// <summary>
/// The effect shown when a nation skill takes hold (GameHelper.SpawnNationEffect).
/// </summary>
public class UINationSkill : MonoBehaviour
{
}
