/*
 * Empty component that runs in edit mode and is listed in the ColliderGen component menu.
 */
using UnityEngine;
[ExecuteInEditMode]
[AddComponentMenu("2D ColliderGen/Add AlphaMeshCollider")]
public class AlphaMeshCollider : MonoBehaviour
{
}
