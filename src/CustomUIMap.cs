/*
 * Holds one static dictionary from string keys to Type objects; nothing in this class adds
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomUIMap : MonoBehaviour
{
    public static readonly Dictionary<string, Type> typeDict = new Dictionary<string, Type>();
    
}
