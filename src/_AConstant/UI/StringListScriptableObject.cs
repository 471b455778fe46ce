using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of texts (UI, guides, hints, phone, credits), one file per language
/// </summary>
[CreateAssetMenu(fileName = "String List", menuName = "String List", order = 2)]
public class StringListScriptableObject : ScriptableObject
{
    [Header("Text")]
    public List<string> stringTextList = new List<string>();
}
