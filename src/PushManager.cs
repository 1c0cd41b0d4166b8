using UnityEngine;

/// <summary>
/// The component on the Mypage scene's object "PushManager", which MypageManager finds in Awake.
/// </summary>
public class PushManager : MonoBehaviour
{
}
