/*
 * Each time the object is enabled, restarts a coroutine that waits waitTime seconds. It then sets
 * every non-null target in the GameObject list to its state and runs every delegate in the
 * Component list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Timmerfunc : MonoBehaviour {

	public float waitTime = 1f;
	[SerializeField]
	public List<Data> GameObject = new List<Data>();
	
	[SerializeField]
	public List<EventDelegate> Component = new List<EventDelegate>();
	
	[System.Serializable]
	public class Data
	{
		public GameObject target;
		public bool state = true;
	}

	// 타이머 사용 version 1.0.1 / 2016-01-28
	public void OnEnable()
	{
		StopCoroutine("CallFunc");
		StartCoroutine("CallFunc");
	}
	IEnumerator CallFunc()
	{
		yield return new WaitForSeconds(waitTime); // 기다릴 시간

		for(int i = 0; i < GameObject.Count; i++)
		{
			if(GameObject[i].target != null)
			{
				NGUITools.SetActive(GameObject[i].target, GameObject[i].state); // GameObject
			}
		}
		EventDelegate.Execute(Component); // Component
	}
}
