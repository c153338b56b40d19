/*
 * Rotates the child imgCircle in world space from a coroutine that is restarted each time the
 * object is enabled, stopping any earlier run first so two loops never turn it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ループ回転する円の描画
/// </summary>
public class EnemyFocusCircleRot : MonoBehaviour
{
	[SerializeField]
	private float roundTime = -1.0f;

	private Transform imgCircle;
	private Transform CircleImage{
		get{
			if (imgCircle == null) {
				imgCircle = transform.FindChild ("imgCircle");
			}
			return imgCircle;
		}
	}

	private IEnumerator currentRoutine;
	private void OnEnable ()
	{
		if (currentRoutine != null) {
			StopCoroutine (currentRoutine);
		}
		currentRoutine = RotationRoutin ();
		StartCoroutine (currentRoutine);
	}

	private IEnumerator RotationRoutin ()
	{
		while (true) {
			// roundTime defaults to -1, which gives -360 degrees per second and turns the circle
			// the negative way; when the new angle is below 180 the same step is added a second
			// time.
			float degreeRate = 360.0f / roundTime;
			float nextDegree = CircleImage.transform.eulerAngles.z + degreeRate * Time.deltaTime;
			if (nextDegree < 180.0f) {
				nextDegree += degreeRate * Time.deltaTime;
			}
			if (nextDegree > 360.0f) {
				nextDegree -= 360.0f;
			}

			Vector3 nextEular = new Vector3 (0, 0, nextDegree);
			CircleImage.transform.eulerAngles = nextEular;
			yield return new WaitForEndOfFrame ();
		}
	}
}
