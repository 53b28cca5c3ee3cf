/*
 * Prefixes Number and a space to the Text's content once, in Start; Number 3 and "Level" give "3
 * Level".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIBeforeLocalizedTextBehaviour : MonoBehaviour 
{
	public int Number;

	private Text _text;

	void Awake() 
	{
		_text = gameObject.GetComponent<Text>();
	}

	void Start() 
	{
		_text.text = Number + " " + _text.text;
	}
}
