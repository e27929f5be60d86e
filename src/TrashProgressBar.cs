using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using SmartLocalization.Editor;
using SmartLocalization;

public class TrashProgressBar : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
