/*
 * Copies text to and from the Android clipboard through static calls on a Java clipboard class.
 */
using UnityEngine;

class AndroidBoard : IBoard {
	AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

	public void SetText(string str){
		Debug.Log ("Set Text At AndroidBoard: " + str);
		cb.CallStatic ("setText", str);
	}

	public string GetText(){
		return cb.CallStatic<string> ("getText");
	}
}
