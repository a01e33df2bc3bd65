/*
 * Empty global subclass, so unqualified MonoBehaviour references in global-namespace code resolve
 * here.
 */
using UnityEngine;

public class MonoBehaviour : UnityEngine.MonoBehaviour
{
}
