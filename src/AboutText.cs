/*
 * On the first enable only, sets the attached UILabel to the localized about text, formatted with
 * fixed arguments.
 */
using UnityEngine;

public class AboutText : MonoBehaviour {

    bool m_initialized;

    void OnEnable()
    {
        if (m_initialized) return;
        m_initialized = true;
        GetComponent<UILabel>().text = Localization.Format("STR_ABOUT_TEXT", "1.8.9", "(F)", string.Empty);
    }
}
