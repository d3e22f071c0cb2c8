/*
 * Pools AudioSourceController objects, each on its own GameObject, and uses a GameObject's active
 * flag to tell whether it is in use. Each new controller is given a callback that hands it back to
 * this pool, so it can return itself when playback ends. Free controllers are kept inactive under
 * inactiveParent.
 */
using FenleLio.Management;
using UnityEngine;

namespace FenleLio.Audio {
	public class AudioPool : ObjectPoolBase<AudioSourceController> {
		[SerializeField] private Transform inactiveParent;

		public AudioPool (Transform inactiveParent, int startCount, int maxCount, bool forceGetObject = false) : base (startCount, maxCount, forceGetObject, true) {
			this.inactiveParent = inactiveParent;

			// inactiveParent is only assigned after the base constructor has run, so any object
			// already in pool is parked again here under it.
			foreach (var i in pool) ReturnObjectToPool (i);
		}

		/// <summary>
		/// Each controller is parked as inactive right after it is created, so a new object starts
		/// out free until GetObjectFromPool activates it.
		/// </summary>
		protected override AudioSourceController CreateNewObject () {
			var go = new GameObject ("AudioPoolObject");
			var asc = go.AddComponent<AudioSourceController> ();
			asc.Initialize (returnObj => {
				ReturnObjectToPool (returnObj);
			});

			ReturnObjectToPool (asc);
			return asc;
		}

		protected override bool IsObjectInUse (AudioSourceController obj) {
			return obj.gameObject.activeSelf;
		}

		protected override void GetObjectFromPool (AudioSourceController obj) {
			obj.gameObject.SetActive (true);
		}

		protected override void ReturnObjectToPool (AudioSourceController obj) {
			obj.transform.SetParent (inactiveParent);
			obj.gameObject.SetActive (false);
		}

		/// <summary>
		/// Destroys each GameObject before the base cleanup runs, while pool still holds the
		/// references.
		/// </summary>
		public override void DeleteAllObjects () {
			foreach (var i in pool) Object.Destroy (i.gameObject);
			base.DeleteAllObjects ();
		}
	}
}
