using System;
using System.Collections;
using UnityEngine;

namespace FenveFen
{
	/// <summary>
	/// Runs actions after a delay in scaled game time. Like UnityMainThreadDispatcher, the first
	/// access to Instance makes its object, so touch it on the main thread.
	/// </summary>
	public class DelayedCallHandler : MonoBehaviour
	{
		private static DelayedCallHandler instance;

		public static DelayedCallHandler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("DelayedCallHandler").AddComponent<DelayedCallHandler>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}

		public void DelayedCall(Action action, float seconds)
		{
			StartCoroutine(Call(action, seconds));
		}

		private IEnumerator Call(Action action, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
