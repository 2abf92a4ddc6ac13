// Stand-in for ScrollSnapRect, a third-party UI script that OnlineSetup only holds in a field.
using UnityEngine;

public class ScrollSnapRect : MonoBehaviour { }
