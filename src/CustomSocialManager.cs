/*
 * An empty MonoBehaviour that adds no fields or behaviour of its own.
 */
using UnityEngine;
using Prime31;

public class CustomSocialManager : MonoBehaviour
{
}
