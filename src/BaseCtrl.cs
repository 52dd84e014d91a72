/*
 * An empty abstract MonoBehaviour base with only a protected constructor.
 */
using UnityEngine;

public abstract class BaseCtrl : MonoBehaviour
{
    protected BaseCtrl()
    {
    }
}
