/*
 * Keeps a MeshCollider's enabled flag matched to a box, sphere or capsule collider. Start fills in
 * any reference left unset in the Inspector, looking on this object first and then on its parent.
 * Update then copies the reference's enabled state every frame, once both colliders are known.
 */
using UnityEngine;

public class AlphaMeshColliderCopyColliderEnabled : MonoBehaviour {

	public Collider mReferenceCollider;
	public MeshCollider mMeshCollider;

	void Start()
	{

		if (mReferenceCollider == null) { mReferenceCollider = GetComponent<BoxCollider>(); }
		if (mReferenceCollider == null) { mReferenceCollider = GetComponent<SphereCollider>(); }
		if (mReferenceCollider == null) { mReferenceCollider = GetComponent<CapsuleCollider>(); }

		if (mReferenceCollider == null) { mReferenceCollider = transform.parent.GetComponent<BoxCollider>(); }
		if (mReferenceCollider == null) { mReferenceCollider = transform.parent.GetComponent<SphereCollider>(); }
		if (mReferenceCollider == null) { mReferenceCollider = transform.parent.GetComponent<CapsuleCollider>(); }
		if (mMeshCollider == null) { mMeshCollider = GetComponent<MeshCollider>(); }
	}


	void Update () {

		// Unity's bool conversion of a component is false for null or destroyed objects, so
		// nothing is copied until both are found.
		if ((mReferenceCollider) && (mMeshCollider)) 
		{
			mMeshCollider.enabled = mReferenceCollider.enabled;
		}


	}
}
