/*
 * Keeps this component's GameObject alive across scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
private void Start() { DontDestroyOnLoad(this); }
}
