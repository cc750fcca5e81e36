/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using LitJson;
using UnityEngine;

public class NotDestroy : MonoBehaviour
{
    protected void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
