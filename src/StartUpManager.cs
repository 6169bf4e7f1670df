/*
 * Keeps the start scene until the localization table has loaded, then loads the MenuScreen scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartUpManager : MonoBehaviour
{
	void Awake()
	{
	}

	IEnumerator Start()
	{
		while(!LocalizationManager.Instance.IsReady)
		{
			yield return null;
		}

		SceneManager.LoadScene("MenuScreen");
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
	}
}
