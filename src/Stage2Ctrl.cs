/*
 * Empty MonoBehaviour; attaching it adds no behaviour to an object.
 */
using UnityEngine;

public class Stage2Ctrl : MonoBehaviour 
{

}
