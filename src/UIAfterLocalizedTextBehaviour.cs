/*
 * Appends a space and Number to the Text's content once, in Start, after Awake has cached the
 * component.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class UIAfterLocalizedTextBehaviour : MonoBehaviour
{
	public int Number;

	private Text _text;

    void Awake()
    {
        _text = gameObject.GetComponent<Text>();
    }

    void Start()
    {
        _text.text = _text.text + " " + Number;
    }

}
