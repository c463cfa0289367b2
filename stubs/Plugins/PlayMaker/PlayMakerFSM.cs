// Stand-in for PlayMaker's PlayMakerFSM component. The game only switches it on and off (Behaviour.enabled);
// the state machines themselves were made in the editor and are not here.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
}
