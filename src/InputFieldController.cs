/*
 * On Start, clears the sibling InputField's character validation, so any character is accepted
 * whatever the inspector set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InputField))]
public class InputFieldController : MonoBehaviour {

    void Start()
    {
        var inputField = GetComponent<InputField>();
        inputField.characterValidation = InputField.CharacterValidation.None;
       
    }
}
