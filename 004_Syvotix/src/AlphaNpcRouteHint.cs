/*
 * Pins its object to a fixed world point, reapplied after every update.
 */
using UnityEngine;

namespace Syvotix
{
[DefaultExecutionOrder(20)]
public sealed class AlphaNpcRouteHint : MonoBehaviour
{
 Vector2 anchor;
 public void Initialize(Vector2 point){anchor=point;transform.position=point;}
 void LateUpdate(){transform.position=anchor;}
}
}
