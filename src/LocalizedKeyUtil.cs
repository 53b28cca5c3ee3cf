using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Language keys that a component on the same object reads by index.
/// </summary>
public class LocalizedKeyUtil : MonoBehaviour
{
    public List<string> LocalizedKeys = new List<string>();
}
