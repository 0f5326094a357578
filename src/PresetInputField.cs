/*
 * Cleans an InputField's text: edits drop control whitespace and listed punctuation, and ending
 * the edit keeps the first 10 characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PresetInputField : MonoBehaviour
{
	public void OnValueChange()
	{
		InputField input = GetComponent<InputField>();
		Debug.Log( "in:" + input.text );
		// Plain spaces are not in the set, so "a.b c!" becomes "ab c".
		input.text = System.Text.RegularExpressions.Regex.Replace( input.text , @"[\f\n\r\t\v\.\^\$\[\]\*\+\?\|\(\):;,!&%=<>]", "" );
		Debug.Log( "out:" + input.text );
	}
	
	public void OnEndEdit()
	{
		InputField input = GetComponent<InputField>();
		
		if ( input.text.Length > 10 )
		{
			input.text = input.text.Remove( 10 );	//10文字に削る
		}
	}

}
