// Stand-in for the UnityEngine.Networking.Match namespace (UNet matchmaking): SceneUI imports it and uses none of its members.
namespace UnityEngine.Networking.Match
{
    public class NetworkMatch : MonoBehaviour { }
}
