/*
 * An empty component with no fields or behaviour.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	
}
