/*
 * Maps each character of Text through FontDictionary, keyed by its code as four uppercase hex
 * digits, and writes the result to the object's TextMesh or, without one, its guiText. Start runs
 * either this conversion or a table mode that lists a character for every dictionary key. Both run
 * as coroutines yielding one frame per character, so the text is set only after the whole loop
 * ends.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class Font_Decode : MonoBehaviour {
	
	public string Text;
	public bool DoConvert = true;
	public bool ShowSymbolTable = false;
	
	public IEnumerator ConvertStr() {
        string result = String.Empty;
        string strDict;
        string fontDict;

        if (Text != null) {
            for (int __i = 0; __i < Text.Length; __i++) {

            // The code is padded with spaces to width 4, then the spaces become zeros: 'A' (65)
            // gives "  41", then "0041".
            strDict = String.Format("{0,4:X}", Convert.ToInt32(Text[__i]));
            strDict = strDict.Replace(" ", "0");
				
			if (DoConvert) {
                fontDict = ((ExDictionary)FontDictionary.I()).Get(strDict) as string;
                // Unmapped codes fall back to 0020, a space.
                if (fontDict == null) fontDict = "0020";

                // The mapped value is parsed as hex and appended as one character.
                result += Convert.ToChar(Convert.ToInt32(fontDict,16));
			} else {
				result += Text[__i];
			}
			yield return null;
		}
		
		TextMesh text3 = this.gameObject.GetComponent("TextMesh") as TextMesh;
		if (text3) {
			text3.text = result;
		} else {
			this.gameObject.guiText.text = result;
		}
        }
	}
	
	public IEnumerator ShowTable() {
		string result = String.Empty;
		string resultDict = String.Empty;
		string fontDict;
		
		int j = 0;
        foreach (object fDict in FontDictionary.I().AllKeys) {
			if(DoConvert){
				fontDict = ((ExDictionary)FontDictionary.I()).Get(fDict) as string;
				if (fontDict == null) fontDict = "0020";
				resultDict += "|"+fDict+"="+fontDict;
				
				result +=  Convert.ToChar(Convert.ToInt32(fontDict,16));
			}else{
                // Without conversion, the key itself is parsed as hex, so the table shows the
                // source characters.
                result += Convert.ToChar(Convert.ToInt32((string)fDict, 16));
			}			
			j++;
			// j is counted before this test, so the first newline follows 15 entries (j=15) and
			// later ones follow every 16.
			if ((j+1)%16==0){
				result += Convert.ToChar(10);
				if(DoConvert) resultDict+="|"+Convert.ToChar(10);
			}
			yield return null;
		}
		if(DoConvert) resultDict+="|";
		TextMesh text3 = this.gameObject.GetComponent("TextMesh") as TextMesh;
		if (text3) {
			text3.text = result;
		} else {
			this.gameObject.guiText.text = result;
		}
		if(Stat.isLog) Debug.Log("Code out string: "+resultDict);
		if(Stat.isLog) Debug.Log("Result string: "+result);
	}
	
	public void Start () {		
		if(ShowSymbolTable)
			StartCoroutine(ShowTable());
		else
			StartCoroutine(ConvertStr());
	}
	
	public void Main () {
	}
}
