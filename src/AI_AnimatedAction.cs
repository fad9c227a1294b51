/*
 * Abstract AI_Action subtype that adds no members of its own.
 */
using UnityEngine;

public abstract class AI_AnimatedAction : AI_Action
{
}
