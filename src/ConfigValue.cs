/*
 * Holds one editable tuning field in the developer panel, showing its default beside the input and
 * reading back whatever is typed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigValue : MonoBehaviour
{
    public InputField input;
    public Button defaultButton;
    public Text defaultValueText;

    private float defaultValue;

    public void SetDefaultValue(float defaultValue)
    {
        this.defaultValue = defaultValue;

        defaultValueText.text = defaultValue.ToString();
    }

    public void LoadDefaultValue()
    {
        input.text = defaultValue.ToString();
    }

    public float GetValue()
    {
        // float.Parse throws a FormatException on empty or non-numeric text.
        return float.Parse(input.text);
    }

    public void LoadValue(float value)
    {
        input.text = value.ToString();
    }
}
