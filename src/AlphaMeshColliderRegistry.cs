/*
 * Empty component, run in edit mode, with no members.
 */
using UnityEngine;
[ExecuteInEditMode]
public class AlphaMeshColliderRegistry : MonoBehaviour {

}
